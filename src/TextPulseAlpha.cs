/*
 * Pulses a UI Text's alpha linearly between _AlphaMin and _AlphaMax, holding at each end for its
 * delay. Reaching a target flips _goingDown and arms _delay, which pauses the pulse until it
 * counts down.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPulseAlpha : MonoBehaviour
{
    [SerializeField] private Text _Text;

    [SerializeField] private float _AlphaMax = 1f;
    [SerializeField] private float _AlphaMin;
    [SerializeField] private float _OnePulseTime = 1f;
    [SerializeField] private float _DelayBetweenPulsesAlphaMax;
    [SerializeField] private float _DelayBetweenPulsesAlphaMin;

    private Color _currentColor = Color.white;

    private bool _goingDown;
    private float _delay;

    void Start()
    {
        // Only alpha is animated: RGB stays as it was at Start, and any colour set on the text
        // later is overwritten on every pulsing frame.
        _currentColor = _Text.color;
    }

    void Update()
    {
        if (_delay > 0f) { _delay -= Time.deltaTime; }

        if (_delay <= 0f)                    // pulsing
        {
            if (_goingDown == false)
            {
                // Alpha moves 1/_OnePulseTime per second, so going from 0.2 to 1 with
                // _OnePulseTime 1 takes 0.8 s. Mathf.MoveTowards lands exactly on the target, so
                // the equality check below does trigger.
                _currentColor.a = Mathf.MoveTowards(_currentColor.a, _AlphaMax, Time.deltaTime * (1f / _OnePulseTime));
                _Text.color = _currentColor;
                if (_currentColor.a == _AlphaMax)
                {
                    _goingDown = true;
                    _delay = _DelayBetweenPulsesAlphaMax;
                }
            }
            else
            {
                _currentColor.a = Mathf.MoveTowards(_currentColor.a, _AlphaMin, Time.deltaTime * (1f / _OnePulseTime));
                _Text.color = _currentColor;
                if (_currentColor.a == _AlphaMin)
                {
                    _goingDown = false;
                    _delay = _DelayBetweenPulsesAlphaMin;
                }
            }
        }
    }
}
