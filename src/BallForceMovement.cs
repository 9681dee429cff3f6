/*
 * Trigger zone that sends a player ball to a set destination. On entry it notifies an optional
 * target with "Used", hands the ball to PlayerBall.ForcedMovement with an optional end velocity
 * and plays a custom or default start sound. Other balls move only when _OnlyForMainBall is off.
 * It then resets the main ball's timer, whichever ball entered.
 */
using UnityEngine;

public class BallForceMovement : MonoBehaviour
{
    //Does this only work on main ball
    [SerializeField] private bool _OnlyForMainBall;

    [SerializeField] private Transform _Destination;

    //Should the player's speed change on motion end
    [SerializeField] private bool _AddVelocityInTheEnd;

    //The velocity that will be added, if _AddVelocityInTheEnd is true
    [SerializeField] private Vector3 _VelocityInTheEnd = Vector3.zero;

    [SerializeField] private AudioClip[] _NonDefaultStartForcedMovementSounds;

    [SerializeField] private GameObject _TargetToSendUsedMessageTo;

    private void OnTriggerEnter(Collider col)
    {
        // Only Player-tagged objects react.
        if (col.gameObject.CompareTag("Player"))
        {
            if(_TargetToSendUsedMessageTo != null)
            {
                // Sent before the ball checks, so any Player-tagged entry counts even when no ball
                // is moved.
                _TargetToSendUsedMessageTo.SendMessage("Used");
            }

            PlayerBall playerBall = col.gameObject.GetComponent<PlayerBall>();

            if (playerBall != null)
            {
                // Always true for the main ball; for other balls, only when the zone is not
                // limited to the main ball.
                if (playerBall.IsMainBall || (!playerBall.IsMainBall && !_OnlyForMainBall))
                {
                    playerBall.ForcedMovement(_Destination, _AddVelocityInTheEnd, _VelocityInTheEnd);

                    // An empty custom list falls back to the shared default start sounds.
                    if (_NonDefaultStartForcedMovementSounds.Length > 0)
                    {
                        UI.instance.PlaySound(_NonDefaultStartForcedMovementSounds[Random.Range(0, _NonDefaultStartForcedMovementSounds.Length)]);
                    }
                    else
                    {
                        UI.instance.PlaySound(AudioClipsSingleton.StartForcedMovementDefaultSounds[Random.Range(0, AudioClipsSingleton.StartForcedMovementDefaultSounds.Length)]);
                }
                }
            }

            // Acts on PlayerBall.instance, not on the ball that entered.
            PlayerBall.instance.ResetTimer();
        }
    }
}
