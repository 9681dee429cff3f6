// Stand-in for UnityEngine.AnimationClip, AnimationEvent, RuntimeAnimatorController, Animation (legacy)
// and Animator. Clips carry no curves, only a length and events (the host's content). While a clip
// plays, its events reach the animated object by SendMessage when play time passes them, with the
// parameter the receiving method takes, as Unity does. An Animator's controller maps state and trigger
// names to clips; a float parameter "Speed" scales the play time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;
        [SerializeField] private List<AnimationEvent> m_Events = new List<AnimationEvent>();

        // Unity computes the length from the curves; here the host sets it.
        public float length { get { return m_Length; } set { m_Length = value; } }

        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = value.OrderBy(e => e.time).ToList(); }
        }
    }

    // The host's controller asset: the state played on enable, and the clip each state or trigger name plays.
    public class RuntimeAnimatorController : Object
    {
        public string EntryState;
        public Dictionary<string, AnimationClip> States = new Dictionary<string, AnimationClip>();
    }

    // One playing clip: its time, and the events passed as it moves on.
    internal class ClipPlayback
    {
        public string State;
        public AnimationClip Clip;
        public bool Playing;
        private float _time;
        private int _generation;

        public void Start(string state, AnimationClip clip, float time)
        {
            State = state;
            Clip = clip;
            _time = time;
            Playing = clip != null;
            _generation++;
        }

        public void Stop()
        {
            Playing = false;
            _generation++;
        }

        public void Advance(GameObject target, float dt)
        {
            if (!Playing)
            {
                return;
            }
            float from = _time;
            float to = from + dt;
            bool ended = to >= Clip.length;
            _time = ended ? Clip.length : to;
            Playing = !ended;
            int generation = _generation;
            foreach (AnimationEvent e in Clip.events)
            {
                if (e.time >= from && (e.time < to || ended))
                {
                    Fire(target, e);
                    if (generation != _generation)
                    {
                        // The receiver played or stopped something: this clip's remaining events are off.
                        return;
                    }
                }
            }
        }

        private static void Fire(GameObject target, AnimationEvent e)
        {
            Type parameter = ParameterType(target, e.functionName);
            object arg = null;
            if (parameter == typeof(float)) { arg = e.floatParameter; }
            else if (parameter == typeof(int)) { arg = e.intParameter; }
            else if (parameter == typeof(string)) { arg = e.stringParameter; }
            else if (parameter == typeof(AnimationEvent)) { arg = e; }
            target.SendMessage(e.functionName, arg, SendMessageOptions.RequireReceiver);
        }

        // The parameter type of the first receiving method on the object (null when it takes none).
        private static Type ParameterType(GameObject target, string functionName)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Behaviour b in target.GetComponents<Behaviour>())
            {
                for (Type t = b.GetType(); t != null; t = t.BaseType)
                {
                    MethodInfo method = t.GetMethods(flags).FirstOrDefault(m => m.Name == functionName);
                    if (method != null)
                    {
                        ParameterInfo[] ps = method.GetParameters();
                        return ps.Length > 0 ? ps[0].ParameterType : null;
                    }
                }
            }
            return null;
        }
    }

    // Legacy Animation: named clips played by Play(name), the default clip by Play(). As in Unity, playing
    // the clip that is already playing does not rewind it.
    public class Animation : Behaviour
    {
        [Serializable]
        private class NamedClip
        {
            public string Name;
            public AnimationClip Clip;
        }

        // The default clip, which Play() plays.
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private List<NamedClip> m_Animations = new List<NamedClip>();

        private readonly ClipPlayback _playback = new ClipPlayback();

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Animations.Add(new NamedClip { Name = newName, Clip = clip });
        }

        public bool Play()
        {
            if (m_Animation == null)
            {
                return false;
            }
            return PlayClip(m_Animation.name, m_Animation);
        }

        public bool Play(string animation)
        {
            NamedClip found = m_Animations.Find(n => n.Name == animation);
            if (found == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            return PlayClip(animation, found.Clip);
        }

        private bool PlayClip(string name, AnimationClip clip)
        {
            if (!IsPlaying(name))
            {
                _playback.Start(name, clip, 0f);
            }
            return true;
        }

        public void Stop()
        {
            _playback.Stop();
        }

        public bool IsPlaying(string name)
        {
            return _playback.Playing && _playback.State == name;
        }

        private void Update()
        {
            _playback.Advance(gameObject, Time.deltaTime);
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        private readonly List<string> _triggers = new List<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly ClipPlayback _playback = new ClipPlayback();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                _playback.Stop();
                if (isActiveAndEnabled)
                {
                    PlayEntryState();
                }
            }
        }

        public void SetTrigger(string name)
        {
            if (!_triggers.Contains(name))
            {
                _triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        // A state the controller does not name is ignored.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (m_Controller != null && m_Controller.States.TryGetValue(stateName, out AnimationClip clip))
            {
                _playback.Start(stateName, clip, clip != null && normalizedTime > 0f ? normalizedTime * clip.length : 0f);
            }
        }

        // Transitions are instant here.
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTimeOffset);
        }

        private void PlayEntryState()
        {
            if (m_Controller != null && m_Controller.EntryState != null)
            {
                Play(m_Controller.EntryState);
            }
        }

        private void OnEnable()
        {
            PlayEntryState();
        }

        private void Update()
        {
            // A trigger the controller maps is taken now; any other stays set, as in Unity.
            foreach (string trigger in _triggers.ToArray())
            {
                if (m_Controller != null && m_Controller.States.ContainsKey(trigger))
                {
                    _triggers.Remove(trigger);
                    Play(trigger);
                }
            }
            float scale = _floats.TryGetValue("Speed", out float s) ? s : 1f;
            _playback.Advance(gameObject, Time.deltaTime * scale);
        }
    }
}
