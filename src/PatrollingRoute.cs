/*
 * Moves this object along a list of waypoints at a fixed speed. When it reaches the last point, it
 * either loops back to the first or reverses and walks the list backwards. Stop freezes the
 * movement and Start lets it move again.
 */
using UnityEngine;

public class PatrollingRoute : MonoBehaviour
{
    [SerializeField]
    private bool _PatrolRound = false;

    [SerializeField]
    private Transform[] _PatrolRoute = null;

    [SerializeField]
    private bool _LookAtPatrolPoint = true;

    /// <summary>
    /// Speed in world units per second, scaled by Time.deltaTime in Update.
    /// </summary>
    [SerializeField]
    private float _MovSpeed = 1.0f;
    private bool _stopped = false;
    
    /// <summary>
    /// Index of the waypoint being approached. _moveTargetUp tells whether the index rises or
    /// falls.
    /// </summary>
    private int _moveTargetCount = 0;
    private bool _moveTargetUp = true;

    private void Update()
    {
        if(!_stopped)
        {
            transform.position = Vector3.MoveTowards(transform.position, _PatrolRoute[_moveTargetCount].position, _MovSpeed * Time.deltaTime);
            // A waypoint counts as reached within 0.01 units, and only then does the index change.
            if (Vector3.Distance(transform.position, _PatrolRoute[_moveTargetCount].position) < 0.01f)
            {
                if (_moveTargetUp)
                {
                    _moveTargetCount++;
                    if (_moveTargetCount >= _PatrolRoute.Length)
                    {
                        // Ping-pong example with 3 points: targets run 0, 1, 2, then the index
                        // overflows to 3 and is set back to 2. A point already reached is simply
                        // reached again on the next frame, so the order becomes 0, 1, 2, 2, 1, 0,
                        // 0, 1 and so on.
                        if (!_PatrolRound)
                        {
                            _moveTargetCount--;
                            _moveTargetUp = false;
                        }
                        else
                            _moveTargetCount = 0;
                    }
                }
                else
                {
                    _moveTargetCount--;
                    if (_moveTargetCount < 0)
                    {
                        _moveTargetCount++;
                        _moveTargetUp = true;
                    }
                }

                // Turning happens only when a new target is chosen, so the object faces the next
                // waypoint for the whole leg.
                if (_LookAtPatrolPoint)
                    transform.LookAt(_PatrolRoute[_moveTargetCount]);
            }
        }
    }

    public void Stop()
    {
        _stopped = true;
    }

    public void Start()
    {
        _stopped = false;
    }
}
