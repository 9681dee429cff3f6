/*
 * A flying reward sprite (the diamonds of the watch-ad reward): Setup sends it from one point to
 * another in the given time along an arc whose middle is pushed sideways by a random amount between
 * the two offsets; on arrival it destroys itself.
 */
using UnityEngine;

public class MoveTowards : MonoBehaviour
{
    private Vector3 _start;
    private Vector3 _middle;
    private Transform _target;
    private float _duration = 1f;
    private float _time;
    private bool _moving;

    public void Setup(Transform start, Transform target, float duration, float offsetMin, float offsetMax)
    {
        _start = start.position;
        _target = target;
        _duration = duration;
        _time = 0f;

        _middle = Vector3.Lerp(_start, target.position, 0.5f) + Vector3.right * Random.Range(offsetMin, offsetMax);

        transform.position = _start;
        _moving = true;
    }

    void Update()
    {
        if (_moving)
        {
            _time += Time.deltaTime;

            float t = Mathf.Clamp01(_time / _duration);

            transform.position = Vector3.Lerp(Vector3.Lerp(_start, _middle, t), Vector3.Lerp(_middle, _target.position, t), t);

            if (t >= 1f)
            {
                _moving = false;
                Destroy(gameObject);
            }
        }
    }
}
