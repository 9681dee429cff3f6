/*
 * In each LateUpdate, copies this object's local scale, world position and rotation onto _Target,
 * so the target follows moves made during Update. SetTarget swaps which transform follows.
 */
using UnityEngine;

public class UIPositioner : MonoBehaviour
{
    [SerializeField]
    private Transform _Target = null;

    void LateUpdate()
    {
        _Target.localScale  = transform.localScale;
        _Target.position    = transform.position;
        _Target.rotation    = transform.rotation;
    }

    public void SetTarget(Transform target)
    {
        _Target = target;
    }
}
