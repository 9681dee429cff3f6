/*
 * Tracks whether the player ball is inside the room through trigger enter and exit. It calls
 * PlayerBall.BugPreventionShake every 3 seconds while the ball stays outside.
 */
using UnityEngine;

public class RoomInsideTrigger : MonoBehaviour
{
    public const float TIME_OUTSIDE_ROOM = 3.0f;

    /// <summary>
    /// Static, so every instance of this trigger shares one inside flag and timestamp.
    /// </summary>
    private static float _lastTimeInside = 0;
    private static bool _isInside = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerBall.instance.ArrivedInsideTheRoom();
            _isInside = true;
        }
    }

    private void Update()
    {
        // Resetting the timestamp spaces the shakes 3 s apart. Because the state is shared, only
        // one instance acts per interval even if several exist.
        if(!_isInside && Time.timeSinceLevelLoad - _lastTimeInside > TIME_OUTSIDE_ROOM)
        {
            PlayerBall.instance.BugPreventionShake();
            _lastTimeInside = Time.timeSinceLevelLoad;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Exit compares against the ball instance itself, while entry checks the Player tag.
        if (other.gameObject == PlayerBall.instance.gameObject)
        {
            _isInside = false;
            _lastTimeInside = Time.timeSinceLevelLoad;
        }
    }
}
