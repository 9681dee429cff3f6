/*
 * Moves a character along a list of patrol points, and reacts to being struck by an object tagged
 * "Player". Start checks the route length to decide whether the character moves at all. While
 * _stopped is false, Update then steps toward the current route point every frame. A hit goes
 * through HitByPlayer, which awards score, plays a sound and restarts the GetHit coroutine. That
 * coroutine sets _stopped for the length of the hit animation and clears it again afterwards.
 * EndGame freezes the animator and movement for good.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    [SerializeField]
    private Animator _CharacterAnimator;
    [SerializeField]
    private BoxCollider _CharacterCollider;
    [SerializeField]
    private int _PointsAmount = 20;
    [SerializeField]
    private bool _PatrolRound;
    [SerializeField]
    private bool _LookAtPatrolPoint = true;
    [SerializeField]
    private float _RotationSpeed = 10;
    [SerializeField]
    private Transform[] _PatrolRoute;
    [SerializeField]
    private float _MovSpeedActual = 1;
    [SerializeField]
    private float _MovSpeedAnim = 1;
    [SerializeField]
    private float _HitAnimationTime = 1.5f;
    [SerializeField]
    private AudioClip[] _NonDefaultHitSounds;


    private bool _stopped = false;
    /// <summary>
    /// Index into _PatrolRoute of the point currently being walked to.
    /// </summary>
    private int _moveTargetCount;
    /// <summary>
    /// True while walking toward higher indices. On a non-looping route it flips at each end to
    /// give back-and-forth movement.
    /// </summary>
    private bool _moveTargetUp = true;

    /// <summary>
    /// Holds the current GetHit instance, so it can be stopped before a new hit restarts it. Start
    /// assigns it so that StopCoroutine always has an instance.
    /// </summary>
    private IEnumerator _getHitCoroutine;

    public int PointsAmount
    {
        get
        {
            return _PointsAmount;
        }
    }
    public bool PatrolRound
    {
        get
        {
            return _PatrolRound;
        }
    }
    public float MovSpeedActual
    {
        get
        {
            return _MovSpeedActual;
        }
    }
    public float MovSpeedAnim
    {
        get
        {
            return _MovSpeedAnim;
        }
    }
    public bool LookAtPatrolPoint
    {
        get
        {
            return _LookAtPatrolPoint;
        }
    }
    public Transform[] PatrolRoute
    {
        get
        {
            return _PatrolRoute;
        }
    }

    void Start()
    {
        // Update indexes _PatrolRoute only while _stopped is false, so an empty route must leave
        // the character stopped.
        if (_PatrolRoute.Length == 0)
        {
            _stopped = true;
            _CharacterAnimator.SetBool("Moving", false);
        }
        else
        {
            _stopped = false;
            _CharacterAnimator.SetBool("Moving", true);
        }
        _CharacterAnimator.SetFloat("MovementSpeed", _MovSpeedAnim);
        _getHitCoroutine = GetHit();
    }

	void Update()
    {
        if (!_stopped)
        {
            // MoveTowards caps the step at speed times frame time. At speed 1 and 60 fps that is
            // about 0.0167 units per frame, and the character never overshoots the point.
            transform.position = Vector3.MoveTowards(transform.position, _PatrolRoute[_moveTargetCount].position, _MovSpeedActual * Time.deltaTime);

            // Closer than 0.01 counts as arrived, so the target index advances.
            if (Vector3.Distance(transform.position, _PatrolRoute[_moveTargetCount].position) < 0.01f)
            {
                if (_moveTargetUp)
                {
                    _moveTargetCount++;

                    // Example on a non-looping route of 3 points: after reaching index 2 the count
                    // becomes 3, drops back to 2 and the direction reverses. The next frame is
                    // still at point 2, so it steps down to 1.
                    if (_moveTargetCount >= _PatrolRoute.Length)
                    {
                        if (!_PatrolRound)
                        {
                            _moveTargetCount--;
                            _moveTargetUp = false;
                        }
                        else
                        {
                            _moveTargetCount = 0;
                        }
                    }
                }
                else
                {
                    _moveTargetCount--;

                    // Mirror of the upper end: index -1 returns to 0 and the direction turns
                    // upward again.
                    if (_moveTargetCount < 0)
                    {
                        _moveTargetCount++;
                        _moveTargetUp = true;
                    }
                }
            }

            if (_LookAtPatrolPoint)
            {
                Vector3 direction = _PatrolRoute[_moveTargetCount].position - transform.position;
                // Zeroing y keeps the turn to yaw only. The zero check avoids LookRotation on a
                // zero vector when standing exactly on the point.
                direction.y = 0f;
                if (direction != Vector3.zero)
                {
                    Quaternion targetRotation = Quaternion.LookRotation(direction);
                    // Quaternion.Lerp clamps its factor to 0..1. At speed 10 and 60 fps each frame
                    // covers about 17% of the remaining turn.
                    transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, _RotationSpeed * Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Both solid collisions and trigger entries with the player count as a hit.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.CompareTag("Player"))
        {
            HitByPlayer(collision.collider.GetComponent<PlayerBall>());
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Player"))
        {
            HitByPlayer(col.GetComponent<PlayerBall>());
        }
    }

    void HitByPlayer(PlayerBall ball)
    {
        World.instance.AddScore(_PointsAmount, true, transform.position, true, false);

        if (_NonDefaultHitSounds.Length > 0)
        {
            UI.instance.PlaySound(_NonDefaultHitSounds[Random.Range(0, _NonDefaultHitSounds.Length)]);
        }
        else
        {
            UI.instance.PlaySound(AudioClipsSingleton.CharacterDefaultHitSounds[Random.Range(0, AudioClipsSingleton.CharacterDefaultHitSounds.Length)]);
        }

        // Stopping the running coroutine first means a new hit restarts the full hit-animation
        // pause instead of letting an earlier one resume movement early.
        StopCoroutine(_getHitCoroutine);
        _getHitCoroutine = GetHit();
        StartCoroutine(_getHitCoroutine);

        // Only a slow ball, with speed under 2, gets kicked away by the character.
        if (ball.BallVelocity.magnitude < 2f)
        {
            ball.KickByCharacter(this);
        }
        PlayerBall.instance.ResetTimer();
        PlayerQuestsController.AnimalHit(this);
        // Broadcasts OnHitEvent to other components on this object. It is optional, so objects
        // without a listener are fine.
        gameObject.SendMessage("OnHitEvent", SendMessageOptions.DontRequireReceiver);
    }

    IEnumerator GetHit()
    {
        _stopped = true;
        _CharacterAnimator.SetTrigger("GetHit");

        yield return new WaitForSeconds(_HitAnimationTime);

        // Movement resumes only if there is a route. This keeps a routeless character standing
        // after the pause.
        if (_PatrolRoute.Length > 0)
        {
            _stopped = false;
        }
    }

    /// <summary>
    /// Copies settings from another character. The route becomes a new array holding the same
    /// Transforms. A null or empty source route leaves this character's own route in place.
    /// </summary>
    public void SetFromAnotherCharacter(Character oneToCopyFrom)
    {
        _PatrolRound = oneToCopyFrom.PatrolRound;
        _LookAtPatrolPoint = oneToCopyFrom.LookAtPatrolPoint;
        _PointsAmount = oneToCopyFrom.PointsAmount;
        _MovSpeedAnim = oneToCopyFrom.MovSpeedAnim;
        _MovSpeedActual = oneToCopyFrom.MovSpeedActual;

        if (oneToCopyFrom.PatrolRoute != null && oneToCopyFrom.PatrolRoute.Length > 0)
        {
            _PatrolRoute = new Transform[oneToCopyFrom.PatrolRoute.Length];
            for (int i = 0; i < oneToCopyFrom.PatrolRoute.Length; i++)
            {
                _PatrolRoute[i] = oneToCopyFrom.PatrolRoute[i];
            }
        }
    }

    public void EndGame()
    {
        _CharacterAnimator.enabled = false;
        StopCoroutine(_getHitCoroutine);
        _stopped = true;
    }
}
