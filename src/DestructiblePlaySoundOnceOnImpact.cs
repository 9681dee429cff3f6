/*
 * Plays one random clip from _Sound on the first hit, then removes itself. An empty array plays
 * nothing.
 */
using UnityEngine;

public class DestructiblePlaySoundOnceOnImpact : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] _Sound;

    public void OnHitEvent()
    {
        if (_Sound.Length > 0)
        {
            UI.instance.PlaySound(_Sound[Random.Range(0, _Sound.Length)]);
        }
        Destroy(this);
    }
}
