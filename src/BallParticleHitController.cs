/*
 * One pooled wall-hit effect. Init moves it to the hit and plays its particles again.
 */
using UnityEngine;

public class BallParticleHitController : MonoBehaviour
{
    [SerializeField] private ParticleSystem _ParticleSystem;

    public void Init(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        gameObject.SetActive(true);

        _ParticleSystem.Stop();
        _ParticleSystem.Play();
    }
}
