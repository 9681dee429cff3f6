/*
 * Stands in for Unity's ParticleSystem, AudioClip and AudioSource. "Playing" is a flag; nothing is
 * drawn and audio is silent. A source that plays a clip without loop stops when the clip's length
 * has passed (scaled by pitch), as in Unity.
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
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _Clip;
        [SerializeField] private float _Pitch = 1f;
        [SerializeField] private bool _Mute;
        [SerializeField] private bool _Loop;

        private float _time;

        public AudioClip clip
        {
            get { return _Clip; }
            set { _Clip = value; }
        }

        public float pitch
        {
            get { return _Pitch; }
            set { _Pitch = value; }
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

        public bool isPlaying { get; private set; }

        public void Play()
        {
            _time = 0f;
            isPlaying = _Clip != null;
        }

        // Silent; isPlaying follows the source's own clip only.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public void Stop()
        {
            isPlaying = false;
        }

        private void Update()
        {
            if (!isPlaying || _Loop)
                return;

            _time += Time.deltaTime * _Pitch;
            if (_Clip == null || _time >= _Clip.length)
                isPlaying = false;
        }
    }
}
