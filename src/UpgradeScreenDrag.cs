/*
 * Uses a ScrollRect only as swipe input: every LateUpdate its content is pinned back to its start
 * position and its velocity, scaled, is passed to UIUpgradeScreen. Velocities under the threshold
 * are zeroed; on the frame velocity drops to zero VelocityStopped runs once, and Stopped runs on
 * each frame it stays zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeScreenDrag : MonoBehaviour
{
    [SerializeField] private RectTransform _RectTransform;
    [SerializeField] private ScrollRect _ScrollRect;
    [SerializeField] private UIUpgradeScreen _UIUpgradeScreen;

    private Vector2 _startPos;
    private Vector2 _lastVelocity;
    private float _stoppedTime;
    [SerializeField] private float _VelocityModifier = 0.005f;
    [SerializeField] private float _MinVelocityMagnitudeBeforeStopping = 200f;

    void Start()
    {
        _startPos = _RectTransform.anchoredPosition;
    }

    private void LateUpdate()
    {
        _RectTransform.anchoredPosition = _startPos;

        // With the default 200, a velocity of (150, 0) is cut to zero, so slow drift ends the
        // swipe.
        if (_ScrollRect.velocity.magnitude < _MinVelocityMagnitudeBeforeStopping)
        {
            _ScrollRect.velocity = Vector2.zero;
        }

        // Nonzero last frame and zero now marks the one frame inertia ended.
        if (_ScrollRect.velocity.magnitude == 0 && _lastVelocity.magnitude > 0)
        {
            _ScrollRect.velocity = Vector2.zero;
            _UIUpgradeScreen.VelocityStopped();
        }

        if (_ScrollRect.velocity != Vector2.zero)
        {
            // Default 0.005 turns a scroll velocity of 1000 into a 5-unit step of the target per
            // frame.
            _UIUpgradeScreen.BallDragVelocity(_ScrollRect.velocity * _VelocityModifier);
        }
        _lastVelocity = _ScrollRect.velocity;


        // _lastVelocity was just set equal to the velocity, so this reduces to a zero-velocity
        // test.
        if (_ScrollRect.velocity == _lastVelocity)
        {
            if (_lastVelocity == Vector2.zero)
            {
                _UIUpgradeScreen.Stopped();
            }
        }
    }

    // CALLED FROM THE EVENT TRIGGERS IN THE INSPECTOR

    public void Evt_PointerUp()
    {
        _RectTransform.anchoredPosition = _startPos;
    }

    public void Evt_EndDrag()
    {
        _RectTransform.anchoredPosition = _startPos;
    }
    
    public void Evt_StartDrag()
    {
        _UIUpgradeScreen.StartDrag();
    }
}
