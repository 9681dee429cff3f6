/*
 * Stands in for Unity's ParticleSystem, AudioClip and AudioSource. "Playing" is a flag; nothing is
 * drawn and audio is silent.
 */
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.isPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.isPlaying = false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only the name is kept here; lengthSamples, channels, frequency and stream are
            // ignored, unlike Unity, where they set the new clip's samples, channels and
            // frequency.
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _Clip;
        [SerializeField] private bool _Mute;
        [SerializeField] private bool _Loop;

        public AudioClip clip
        {
            get { return _Clip; }
            set { _Clip = value; }
        }

        public bool mute
        {
            get { return _Mute; }
            set { _Mute = value; }
        }

        public bool loop
        {
            get { return _Loop; }
            set { _Loop = value; }
        }

        // Audio is silent: Play and PlayOneShot do nothing.
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }
}
