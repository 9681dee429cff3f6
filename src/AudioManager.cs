/*
 * Plays the game's sounds (what UI.PlaySound hands on) and the background music, each on its own
 * AudioSource; UISettings turns either off, and what is off stays silent. Kept across scene loads.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance = null;

    [SerializeField] private AudioSource _SoundSource;
    [SerializeField] private AudioSource _MusicSource;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        _MusicSource.clip = AudioClipsSingleton.BackgroundMusic[Random.Range(0, AudioClipsSingleton.BackgroundMusic.Length)];
        _MusicSource.loop = true;
        _MusicSource.Play();
    }

    public void PlaySound(AudioClip clip)
    {
        if (!_SoundSource.mute)
        {
            _SoundSource.PlayOneShot(clip);
        }
    }

    public void ToggleSoundMute(bool soundOn)
    {
        _SoundSource.mute = !soundOn;
    }

    public void ToggleMusicMute(bool musicOn)
    {
        _MusicSource.mute = !musicOn;
    }
}
