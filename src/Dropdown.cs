/*
 * On the first hit, turns off the holding collider and releases each listed rigidbody with a
 * random impulse. It also enables each body's timed-removal script so the debris cleans itself up.
 */
using UnityEngine;

public class Dropdown : MonoBehaviour
{
    [SerializeField]
    private CapsuleCollider _DropDownCollider;
    [SerializeField]
    private Rigidbody[] _Rigidbodies;

    private DestroyAfterTime[] _removalScripts;
    private bool _done;

    void Start ()
    {
        // Caches one DestroyAfterTime per rigidbody by index, so every listed body must carry that
        // component.
        _removalScripts = new DestroyAfterTime[_Rigidbodies.Length];
        for (int i = 0; i < _Rigidbodies.Length; i++)
        {
            _removalScripts[i] = _Rigidbodies[i].GetComponent<DestroyAfterTime>();
        }
    }

    public void OnHitEvent()
    {
        if (!_done)
        {
            _DropDownCollider.enabled = false;

            for (int i = 0; i < _Rigidbodies.Length; i++)
            {
                _Rigidbodies[i].isKinematic = false;
                // The y component is 0..1, so the impulse never points downward. Normalizing sets
                // its magnitude to exactly 3.
                _Rigidbodies[i].AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f), Random.Range(-1f, 1f)).normalized * 3f, ForceMode.Impulse);
                _removalScripts[i].enabled = true;
            }
            _done = true;
        }
    }
}
