/*
 * Stops every listed particle system when a piece first breaks off, then removes this component.
 */
using UnityEngine;

public class DestructibleTurnOffParticleOnPieceDestroyed : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] _ParticleSystems;

    public void OnPieceBrokenEvent()
    {
        for (int i = 0; i < _ParticleSystems.Length; i++)
        {
            _ParticleSystems[i].Stop();
        }
        Destroy(this);
    }
}
