/*
 * Keeps a ConstantForce and a visual object off until the first hit, then switches both on.
 */
using UnityEngine;

public class DestructibleTurnOnConstantForceOnHit : MonoBehaviour
{
    [SerializeField]
    private ConstantForce _ForceToTurnOn;
    [SerializeField]
    private GameObject _Visual;
    [SerializeField]
    private float _TimeToFly;

    void Start ()
    {
        _ForceToTurnOn.enabled = false;
        _Visual.SetActive(false);
    }

    public void OnHitEvent()
    {
        _ForceToTurnOn.enabled = true;
        _Visual.SetActive(true);

        // A zero _TimeToFly leaves them running indefinitely. Otherwise both are destroyed after
        // that many seconds.
        if (_TimeToFly != 0)
        {
            Destroy(_ForceToTurnOn, _TimeToFly);
            Destroy(_Visual, _TimeToFly);
        }
        Destroy(this);
    }
}
