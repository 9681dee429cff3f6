/*
 * Keeps an object's world rotation fixed while its parent turns (the ball's shadow under a rolling
 * ball). The rotation is the one the object starts with or the one set in the inspector, which
 * SetRotation replaces (the ball's shadow takes the room light's), or the player camera's.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour
{
    [SerializeField] private LockRotationType _LockRotationType = LockRotationType.startRotation;

    [SerializeField] private Vector3 _InspectorRotation;

    private Quaternion _rotation = Quaternion.identity;
    private bool _rotationSet;

    void Awake()
    {
        if (!_rotationSet)
        {
            if (_LockRotationType == LockRotationType.startRotation)
            {
                _rotation = transform.rotation;
            }
            else if (_LockRotationType == LockRotationType.inspectorRotation)
            {
                _rotation = Quaternion.Euler(_InspectorRotation);
            }
        }
    }

    void LateUpdate()
    {
        if (_LockRotationType == LockRotationType.facingCamera)
        {
            transform.rotation = PlayerMain.instance.PlayerCamera.transform.rotation;
        }
        else
        {
            transform.rotation = _rotation;
        }
    }

    public void SetRotation(Quaternion rotation)
    {
        _rotation = rotation;
        _rotationSet = true;
    }
}
