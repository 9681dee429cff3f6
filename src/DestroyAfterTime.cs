/*
 * Destroys its object once it has been enabled for _Time seconds. Left disabled in a prefab, it
 * waits until something enables it (Dropdown does so when its pieces fall).
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
    [SerializeField] private float _Time = 3f;

    void Update()
    {
        _Time -= Time.deltaTime;

        if (_Time <= 0)
        {
            Destroy(gameObject);
        }
    }
}
