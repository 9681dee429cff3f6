// Stand-in for UnityEngine's object model: Object (destroyed compares equal to null), GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject and the inspector attributes the game uses.
// Life-cycle, destroying, cloning and coroutines are run by EngineLoop (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int _nextId;
        internal readonly int _id = ++_nextId;
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return _id; }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (o as Object); }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }
        public static bool operator ==(Object a, Object b) { bool la = Alive(a), lb = Alive(b); return la && lb ? ReferenceEquals(a, b) : la == lb; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static void Destroy(Object obj) { EngineLoop.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineLoop.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go._dontDestroy = true;
        }

        public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return EngineLoop.Clone(original, parent, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return EngineLoop.Clone(original, parent, instantiateInWorldSpace, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineLoop.Clone(original, null, true, Tuple.Create(position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return EngineLoop.Clone(original, parent, true, Tuple.Create(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            // Only components of live, active GameObjects are gathered, so
            // FindObjectsOfType<GameObject>() gives an empty array here, unlike Unity, which
            // returns the active GameObjects themselves.
            foreach (GameObject go in EngineLoop._all.ToArray())
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (Component c in go._components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _prefab, _dontDestroy;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            var tr = (Transform)Activator.CreateInstance(transformType, true);
            tr.gameObject = this;
            _components.Add(tr);
            EngineLoop._all.Add(this);
            foreach (Type t in components) if (t != transformType) AddComponent(t);
        }

        public Transform transform { get { return (Transform)_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { Transform p = transform.parent; return _activeSelf && (p == null ? !_prefab : p.gameObject.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            EngineLoop.RefreshTree(this);
        }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform.ReplaceWith(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            _components.Add(c);
            if (c is Behaviour b) EngineLoop.Refresh(b);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in _components) if (c is T t) return t; return default(T); }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in _components) if (c is T t) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(transform, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> l)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject._components) if (c is T x) l.Add(x);
            foreach (Transform ch in t._children.ToArray()) Collect(ch, inactive, l);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        // Calls the named method (any visibility, 0 or 1 parameter) on every Behaviour of an active object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            int received = 0;
            if (activeInHierarchy)
                foreach (Component c in _components.ToArray())
                    if (c is Behaviour && !c._destroyed && EngineLoop.Call(c, methodName, value, true)) received++;
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true, _awoken, _live, _started, _startQueued;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; EngineLoop.Refresh(this); }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop._coroutines.Add(co);
            EngineLoop.Advance(co);
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineLoop._coroutines) if (ReferenceEquals(co._owner, this) && ReferenceEquals(co._root, routine)) co._done = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine._done = true; }

        public void Invoke(string methodName, float time) { EngineLoop._invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.time + time }); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.Call(so, "Awake", null, false);
            EngineLoop.Call(so, "OnEnable", null, false);
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
