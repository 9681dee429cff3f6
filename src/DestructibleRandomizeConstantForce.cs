/*
 * Every frame, picks a new random relative force and torque for a ConstantForce within per-axis
 * ranges, which makes the object jitter. If the ConstantForce is missing or has been destroyed,
 * the component removes itself.
 */
using UnityEngine;

public class DestructibleRandomizeConstantForce : MonoBehaviour
{
    [SerializeField]
    private ConstantForce _ForceToTurnOn;
    [SerializeField]
    private Vector3 _RandomRangeMinForceSelf;
    [SerializeField]
    private Vector3 _RandomRangeMaxForceSelf;
    [SerializeField]
    private Vector3 _RandomRangeMinTorqueSelf;
    [SerializeField]
    private Vector3 _RandomRangeMaxTorqueSelf;

    void Update ()
    {
        if (_ForceToTurnOn != null)
        {
            // When min equals max, the force is left untouched, so a zero range keeps whatever
            // value the ConstantForce already had. A range that differs on only one axis still
            // rerolls all three, and an axis with equal bounds just returns that bound.
            if (_RandomRangeMaxForceSelf != _RandomRangeMinForceSelf)
            {
                _ForceToTurnOn.relativeForce = new Vector3
                (
                    Random.Range(_RandomRangeMinForceSelf.x, _RandomRangeMaxForceSelf.x),
                    Random.Range(_RandomRangeMinForceSelf.y, _RandomRangeMaxForceSelf.y),
                    Random.Range(_RandomRangeMinForceSelf.z, _RandomRangeMaxForceSelf.z)
                );
            }

            if (_RandomRangeMaxTorqueSelf != _RandomRangeMinTorqueSelf)
            {
                _ForceToTurnOn.relativeTorque = new Vector3
                (
                    Random.Range(_RandomRangeMinTorqueSelf.x, _RandomRangeMaxTorqueSelf.x),
                    Random.Range(_RandomRangeMinTorqueSelf.y, _RandomRangeMaxTorqueSelf.y),
                    Random.Range(_RandomRangeMinTorqueSelf.z, _RandomRangeMaxTorqueSelf.z)
                );
            }
        }
        else
        {
            Destroy(this);
        }
	}
}
