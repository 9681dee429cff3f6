/*
 * Stops every listed particle system on the first hit, then removes this component.
 */
using UnityEngine;

public class DestructibleTurnOffParticleOnImpact : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _ParticleSystems;

    public void OnHitEvent()
    {
        for (int i = 0; i < _ParticleSystems.Length; i++)
        {
            _ParticleSystems[i].Stop();
        }
        Destroy(this);
    }
}
