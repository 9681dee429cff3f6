/*
 * Makes an object breathe by moving its uniform scale linearly between _MinScale and _MaxScale,
 * pausing at each end for the matching delay. Update runs a two-state loop: _goingDown picks the
 * target, and reaching it flips the direction and arms _delay, which holds the scale still until
 * it counts down.
 */
using UnityEngine;

public class PulseScale : MonoBehaviour
{
    [SerializeField] private float _MinScale;
    [SerializeField] private float _MaxScale;

    [SerializeField] private float _OnePulseTime = 1f;
    [SerializeField] private float _DelayBetweenPulsesAlphaMax;
    [SerializeField] private float _DelayBetweenPulsesAlphaMin;

    private Vector3 _maxScale;
    private Vector3 _minScale;
    private Vector3 _currentScale = Vector3.one;

    private bool _goingDown;
    private float _delay;

    void Start()
    {
        // Starts from the current scale, so the first rise begins wherever the transform was set,
        // not at _MinScale.
        _currentScale = transform.localScale;
        _maxScale = _MaxScale * Vector3.one;
        _minScale = _MinScale * Vector3.one;
    }

    void Update()
    {
        if (_delay > 0f) { _delay -= Time.deltaTime; }

        if (_delay <= 0f)                    // pulsing
        {
            if (_goingDown == false)
            {
                // MoveTowards measures the step along the whole vector, so each axis moves at 1/√3
                // of the step. Going from 0.9 to 1.1 with _OnePulseTime 1 takes about 0.35 s.
                _currentScale = Vector3.MoveTowards(_currentScale, _maxScale, Time.deltaTime * (1f / _OnePulseTime));
                transform.localScale = _currentScale;
                if (_currentScale == _maxScale)
                {
                    _goingDown = true;
                    _delay = _DelayBetweenPulsesAlphaMax;
                }
            }
            else
            {
                _currentScale = Vector3.MoveTowards(_currentScale, _minScale, Time.deltaTime * (1f / _OnePulseTime));
                transform.localScale = _currentScale;
                if (_currentScale == _minScale)
                {
                    _goingDown = false;
                    _delay = _DelayBetweenPulsesAlphaMin;
                }
            }
        }
    }
}
