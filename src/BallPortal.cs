/*
 * Trigger portal that sends a player ball to one of several exits chosen at random. On entry it
 * plays an entry sound and notifies the chosen exit's target. An eligible ball is moved with
 * PlayerBall.InstantTeleport, using the exit's fixed velocity or a random one built from its
 * ranges. The exit sound plays at once or after that exit's wait. Points, if set, are added only
 * on the delayed path, and the main ball's timer is then reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallPortal : MonoBehaviour
{
    //Does this only work on main ball
    [SerializeField]
    private bool _OnlyForMainBall;

    /// <summary>
    /// Settings for one exit.
    /// </summary>
    [System.Serializable]
    class BallPortalOut : System.Object
    {
        public Transform _Transform;

        /// <summary>
        /// Each range holds min in x and max in y for that axis.
        /// </summary>
        public Vector2 _VelocityInTheEndXRandomRange;
        public Vector2 _VelocityInTheEndYRandomRange;
        public Vector2 _VelocityInTheEndZRandomRange;

        public GameObject _TargetToSendUsedMessageTo;

        //Time to wait before ball is teleported to the outportal
        public float _TimeToWait;
        //Should the ball be hidden during the waiting time
        public bool _HideBall;
        //The velocity given on exit; when zero, a random velocity from the ranges is used
        public Vector3 _VelocityInTheEnd = Vector3.zero;

        /// <summary>
        /// Scales only the randomly built velocity.
        /// </summary>
        public float _RandomVelocityModifier = 1.0f;

        public AudioClip[] _NonDefaultOutOfPortalSounds;
    }

    [SerializeField]
    private AudioClip[] _InPortalSounds;

    [SerializeField]
    private BallPortalOut[] _Destination;

    /// <summary>
    /// Added in WaitAndPlaySound, so exits with no wait award nothing.
    /// </summary>
    [SerializeField]
    private int _PointsAmount;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            if (_InPortalSounds.Length > 0)
            {
                UI.instance.PlaySound(_InPortalSounds[Random.Range(0, _InPortalSounds.Length)]);
            }

            // The integer Random.Range excludes its upper bound, so each exit is equally likely.
            int portOut = Random.Range(0, _Destination.Length);

            if (_Destination[portOut]._TargetToSendUsedMessageTo != null)
            {
                // DontRequireReceiver lets targets without a Used method be notified without
                // error.
                _Destination[portOut]._TargetToSendUsedMessageTo.SendMessage("Used", SendMessageOptions.DontRequireReceiver);
            }

            PlayerBall playerBall = col.gameObject.GetComponent<PlayerBall>();

            if (playerBall != null)
            {
                if (playerBall.IsMainBall || (!playerBall.IsMainBall && !_OnlyForMainBall))
                {
                    // A zero fixed velocity selects the random path.
                    if (_Destination[portOut]._VelocityInTheEnd != Vector3.zero)
                    {
                        playerBall.InstantTeleport(_Destination[portOut]._Transform, _Destination[portOut]._TimeToWait, _Destination[portOut]._VelocityInTheEnd, _Destination[portOut]._HideBall);
                    }
                    else
                    {
                        // For example, X range (-1, 1), Y (2, 4), Z (0, 0) and modifier 2: rolls
                        // of X 0.5 and Y 3 give (0.5, 3, 0), scaled to (1, 6, 0).
                        Vector3 randomVelocity = Vector3.up * Random.Range(_Destination[portOut]._VelocityInTheEndYRandomRange.x, _Destination[portOut]._VelocityInTheEndYRandomRange.y) +Vector3.right * Random.Range(_Destination[portOut]._VelocityInTheEndXRandomRange.x, _Destination[portOut]._VelocityInTheEndXRandomRange.y) +Vector3.forward * Random.Range(_Destination[portOut]._VelocityInTheEndZRandomRange.x, _Destination[portOut]._VelocityInTheEndZRandomRange.y);
                        randomVelocity *= _Destination[portOut]._RandomVelocityModifier;

                        playerBall.InstantTeleport(_Destination[portOut]._Transform, _Destination[portOut]._TimeToWait, randomVelocity, _Destination[portOut]._HideBall);
                    }

                    // A wait of zero or less plays the exit sound immediately.
                    if (_Destination[portOut]._TimeToWait <= 0)
                    {
                        if (_Destination[portOut]._NonDefaultOutOfPortalSounds.Length > 0)
                        {
                            UI.instance.PlaySound(_Destination[portOut]._NonDefaultOutOfPortalSounds[Random.Range(0, _Destination[portOut]._NonDefaultOutOfPortalSounds.Length)]);
                        }
                        else
                        {
                            UI.instance.PlaySound(AudioClipsSingleton.OutOfPortalDefaultSounds[Random.Range(0, AudioClipsSingleton.OutOfPortalDefaultSounds.Length)]);
                        }
                    }
                    else
                    {
                        // The sound is delayed by the same wait passed to InstantTeleport.
                        if (_Destination[portOut]._NonDefaultOutOfPortalSounds.Length > 0)
                        {
                            StartCoroutine(WaitAndPlaySound(_Destination[portOut]._TimeToWait, _Destination[portOut]._NonDefaultOutOfPortalSounds[Random.Range(0, _Destination[portOut]._NonDefaultOutOfPortalSounds.Length)]));
                        }
                        else
                        {
                            StartCoroutine(WaitAndPlaySound(_Destination[portOut]._TimeToWait, AudioClipsSingleton.OutOfPortalDefaultSounds[Random.Range(0, AudioClipsSingleton.OutOfPortalDefaultSounds.Length)]));
                        }
                    }
                }

            }

            PlayerBall.instance.ResetTimer();
        }
    }

    /// <summary>
    /// Runs on this portal, so it stops if the portal's GameObject is deactivated or destroyed;
    /// points are added at the portal's own position.
    /// </summary>
    private IEnumerator WaitAndPlaySound(float timeToWait, AudioClip soundToPlay)
    {
        yield return new WaitForSeconds(timeToWait);

        UI.instance.PlaySound(soundToPlay);

        if(_PointsAmount != 0)
        {
            World.instance.AddScore(_PointsAmount, true, transform.position, true, false);
        }
    }
}
