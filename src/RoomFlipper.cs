/*
 * Drives a flipper that strikes the ball and destructibles. In scale mode it stretches along local
 * Y, and in rotation mode it turns toward maxRot. Push sets the extended target for both modes and
 * Pull sets the resting one, and FixedUpdate moves toward whichever target is set. The flipper
 * collider is on while moving or held extended, and it is switched off once the flipper is back at
 * rest. A collision pushes objects only while the flipper is still moving. The flipper registers
 * with World on Start and unregisters on destroy.
 */
using UnityEngine;

public class RoomFlipper : MonoBehaviour
{
    /// <summary>
    /// Scale and rotation both advance by this multiple of the full travel per second, so a full
    /// stroke takes 1/10 of a second in either mode.
    /// </summary>
    public const float STEP_MULTIPLIER = 10.0f;
    public const float FLIPPER_STRENGTH = 25.0f;
    /// <summary>
    /// Range used to replace the two minor axes of the push direction, from -0.5 to 0.5.
    /// </summary>
    public const float FLIPPER_RANDOM_DIRECTION_OFFSET = 0.5f;

    #region Serialized data

    [SerializeField]
    private BoxCollider _FlipperCollider = null;

    #endregion

    #region Const / Readonly

    [SerializeField]
    private float _ScaleBaseMax = 0.35f;
    /// <summary>
    /// Full scale travel from rest to extended, computed in LoadUpgradeInfo.
    /// </summary>
    private float _stepBetweenMaxAndMin = 1.0f;

    #endregion

    #region Runtimes

    /// <summary>
    /// False uses scaling along Y. True uses rotation toward maxRot.
    /// </summary>
    public bool rotationType = false;

    public Quaternion maxRot;
    private Quaternion targetRotation;
    private Quaternion startRot;
    private float angleBetween;

    private float _scaleMin = 0;
    private float _scaleTarget = 0;
    private float _scaleCurrentMax = 0f;

    private bool _moving = false;

    #endregion

    void Start()
    {
        World.instance.AddFlipper(this);

        // The scale at start is the resting scale, and LoadUpgradeInfo needs it already set to
        // compute the travel.
        _scaleMin = transform.localScale.y;
        _scaleTarget = _scaleMin;
        LoadUpgradeInfo();

        startRot = transform.localRotation;
        targetRotation = startRot;
        // Full swing angle. FixedUpdate uses it as the rotation rate, so the time of a swing does
        // not depend on its size.
        angleBetween = Quaternion.Angle(startRot, maxRot);

    }

    private void FixedUpdate()
    {
        if (!rotationType)
        {
            Vector3 scale = transform.localScale;
            // Example: a travel of 0.25 gives 10 × 0.25 = 2.5 scale units per second, or 0.05 per
            // step at a 0.02 s fixed step, which reaches the target in 0.1 s.
            scale.y = Mathf.MoveTowards(transform.localScale.y, _scaleTarget, STEP_MULTIPLIER * _stepBetweenMaxAndMin * Time.fixedDeltaTime);
            transform.localScale = scale;

            if (Mathf.Abs(transform.localScale.y - _scaleTarget) < 0.01f)
            {
                _moving = false;
                // The collider is switched off only when the flipper comes to rest at its minimum
                // scale. Held extended, it stays on as a solid surface.
                if (_scaleTarget == _scaleMin)
                {
                    _FlipperCollider.enabled = false;
                }
            }
            else
            {
                _moving = true;
                _FlipperCollider.enabled = true;
            }
        }
        else
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetRotation, STEP_MULTIPLIER * angleBetween * Time.fixedDeltaTime);

            if (Quaternion.Angle(transform.localRotation, targetRotation) < 0.01f)
            {
                _moving = false;
                // Same rule as in scale mode: the collider is switched off only when the flipper
                // is back at its starting rotation.
                if (targetRotation == startRot)
                {
                    _FlipperCollider.enabled = false;
                }
            }
            else
            {
                _moving = true;
                _FlipperCollider.enabled = true;
            }
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // A flipper at rest pushes nothing, even if its collider is still on.
        if (_moving)
        {
            if (col.collider.CompareTag("Player"))
            {
                Vector3 direction = transform.up;

                // Keeps the dominant axis of transform.up and replaces the other two with random
                // values, for a scattered bounce. If no axis is strictly largest, as with a tie,
                // the direction stays unchanged.
                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
                {
                    direction.y = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                    direction.z = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                }
                else if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && Mathf.Abs(direction.y) > Mathf.Abs(direction.z))
                {
                    direction.x = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                    direction.z = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                }
                else if (Mathf.Abs(direction.z) > Mathf.Abs(direction.x) && Mathf.Abs(direction.z) > Mathf.Abs(direction.y))
                {
                    direction.x = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                    direction.y = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                }

                // A collider tagged Player must carry PlayerBall. The direction is not normalised
                // before it is scaled by 25.
                col.collider.GetComponent<PlayerBall>().HitByFlipper(direction * FLIPPER_STRENGTH);
            }

            if (col.collider.CompareTag("Destructible"))
            {
                Vector3 direction = transform.up;

                if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y) && Mathf.Abs(direction.x) > Mathf.Abs(direction.z))
                {
                    direction.y = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                    direction.z = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                }
                else if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x) && Mathf.Abs(direction.y) > Mathf.Abs(direction.z))
                {
                    direction.x = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                    direction.z = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                }
                else if (Mathf.Abs(direction.z) > Mathf.Abs(direction.x) && Mathf.Abs(direction.z) > Mathf.Abs(direction.y))
                {
                    direction.x = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                    direction.y = Random.Range(-FLIPPER_RANDOM_DIRECTION_OFFSET, FLIPPER_RANDOM_DIRECTION_OFFSET);
                }

                // Same random scatter as for the player, applied to a collider tagged Destructible
                // that must carry DestructibleMain.
                DestructibleMain dM = col.collider.gameObject.GetComponent<DestructibleMain>();
                dM.SendForce(direction * FLIPPER_STRENGTH);
            }
        }
    }

    void OnDestroy()
    {
        // World may already be gone, for example while a scene is torn down, so it is checked
        // before unregistering.
        if (World.instance != null)
            World.instance.RemoveFlipper(this);
    }

    /// <summary>
    /// Sets both targets so that either mode responds to the same call.
    /// </summary>
    public void Push()
    {
        _scaleTarget = _scaleCurrentMax;
        targetRotation = maxRot;
    }

    public void Pull()
    {
        _scaleTarget = _scaleMin;
        targetRotation = startRot;
    }

    public void LoadUpgradeInfo()
    {
        float boost = 1.0f;

        // With boost fixed at 1.0, the formula gives _ScaleBaseMax × 0.5 × 2, which is
        // _ScaleBaseMax itself, for example 0.35.
        _scaleCurrentMax = _ScaleBaseMax * 0.5f * (1 + boost);
        _stepBetweenMaxAndMin = _scaleCurrentMax - _scaleMin;
    }
}
