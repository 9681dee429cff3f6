// Stand-in for Unity's player loop, run by the host: EngineLoop.Step(dt) plays one frame (Awake,
// OnEnable, Start, fixed steps with FixedUpdate and Physics.Simulate, Update, Invoke timers,
// coroutines, LateUpdate, end of frame, deferred Destroy), Instantiate's cloning, Time and the
// coroutine yield instructions; also SceneManager and Scene (the host registers what each scene
// holds), AsyncOperation and Resources.UnloadUnusedAssets. Messages are found by reflection on
// every Behaviour, private too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Internal in this stub, while Unity's Time.unscaledTime is public and read-only, so game
        /// code cannot read it here.
        /// </summary>
        internal static float unscaledTime { get; set; }
        /// <summary>
        /// Game code cannot set this here, unlike Unity, whose fixedDeltaTime has a public setter.
        /// Reset puts it back to 0.02.
        /// </summary>
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float timeSinceLevelLoad { get { return time - EngineLoop._levelLoadTime; } }
        /// <summary>
        /// Internal here, while Unity's Time.frameCount is public.
        /// </summary>
        internal static int frameCount { get; set; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float _seconds; public WaitForSeconds(float seconds) { _seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal readonly float _seconds; public WaitForSecondsRealtime(float time) { _seconds = time; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _root;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _waitFrame;
        internal long _waitTick;
        internal float _until;
        internal bool _done;
        internal Coroutine(MonoBehaviour owner, IEnumerator root) { _owner = owner; _root = root; _stack.Push(root); }
    }

    public static class EngineLoop
    {
        internal static readonly List<GameObject> _all = new List<GameObject>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> _invokes = new List<Invocation>();
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }
        static readonly List<Behaviour> _startQueue = new List<Behaviour>();
        static readonly List<Object> _pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> _timedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static float _levelLoadTime;
        internal static bool _loading;
        static float _fixedAccumulator;
        static long _tick;

        // ---- frames ----

        public static void Step(float dt)
        {
            Time.frameCount++;
            // There is no timeScale in this stub, unlike Unity, so scaled and unscaled times
            // advance by the same dt every frame.
            Time.deltaTime = Time.unscaledDeltaTime = dt;
            Time.time += dt; Time.unscaledTime += dt;
            SceneManagement.SceneManager.ProcessLoad();
            RunStarts();
            _fixedAccumulator += dt;
            // Unity caps a frame's fixed steps through Time.maximumDeltaTime, but this stub does
            // not: any dt runs every fixed step that fits, so a dt of 1 runs about fifty
            // FixedUpdate and physics steps in one frame.
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                RunCoroutines(typeof(WaitForFixedUpdate));
                Time.deltaTime = dt;
                RunStarts();
            }
            Broadcast("Update");
            foreach (Invocation inv in _invokes.ToArray())
                if (Time.time >= inv.at && _invokes.Remove(inv) && !inv.owner._destroyed) Call(inv.owner, inv.method, null, false);
            RunCoroutines(null);
            Broadcast("LateUpdate");
            RunCoroutines(typeof(WaitForEndOfFrame));
            for (int i = 0; i < _timedDestroy.Count; i++)
                if (Time.time >= _timedDestroy[i].Value) { _pendingDestroy.Add(_timedDestroy[i].Key); _timedDestroy.RemoveAt(i--); }
            while (_pendingDestroy.Count > 0) { Object o = _pendingDestroy[0]; _pendingDestroy.RemoveAt(0); DestroyNow(o); }
        }

        // Destroys every object and clears the engine's state, so a test can build a fresh game.
        public static void Reset()
        {
            foreach (GameObject go in _all.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            _all.Clear(); _coroutines.Clear(); _invokes.Clear(); _startQueue.Clear(); _pendingDestroy.Clear(); _timedDestroy.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f; Time.frameCount = 0; Time.fixedDeltaTime = 0.02f;
            _levelLoadTime = 0f; _fixedAccumulator = 0f; _loading = false;
            SceneManagement.SceneManager.ResetScenes();
            Physics.Reset();
            PlayerPrefs.Unload();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Debug.errors.Clear();
        }

        // A GameObject that is an asset (like a prefab): never active in the scene, only cloned.
        // Parent its children to it before adding their components.
        public static GameObject Prefab(string name) { return new GameObject(name) { _prefab = true }; }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in Behaviours())
                if (b._live && b._started && !b._destroyed && b.gameObject.activeInHierarchy) Call(b, message, null, false);
        }

        static List<Behaviour> Behaviours()
        {
            var l = new List<Behaviour>();
            foreach (GameObject go in _all)
                if (!go._destroyed && go.activeInHierarchy)
                    foreach (Component c in go._components) if (c is Behaviour b) l.Add(b);
            return l;
        }

        static void RunStarts()
        {
            while (_startQueue.Count > 0)
            {
                Behaviour b = _startQueue[0]; _startQueue.RemoveAt(0); b._startQueued = false;
                if (b._destroyed || !b._live || b._started) continue;
                b._started = true;
                object r = Invoke(b, Find(b.GetType(), "Start"), null, false);
                if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
        }

        // ---- life cycle ----

        // Brings a Behaviour in line with its object's state: Awake when first active, then
        // OnEnable / OnDisable as it becomes enabled and active or not; a deactivated object's
        // coroutines stop. Deferred while a scene is being built.
        internal static void Refresh(Behaviour b)
        {
            if (_loading || b._destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b._awoken) { b._awoken = true; Call(b, "Awake", null, false); }
            if (b._destroyed) return;
            bool live = b._enabled && b.gameObject.activeInHierarchy;
            if (live && !b._live)
            {
                b._live = true;
                Call(b, "OnEnable", null, false);
                if (!b._started && !b._startQueued) { b._startQueued = true; _startQueue.Add(b); }
            }
            else if (!live && b._live) { b._live = false; Call(b, "OnDisable", null, false); }
            if (!b.gameObject.activeInHierarchy) StopCoroutines(b);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (_loading) return;
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>(true)) Refresh(b);
        }

        internal static void RefreshAll()
        {
            foreach (GameObject go in _all.ToArray()) if (!go._destroyed && go.transform.parent == null) RefreshTree(go);
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine co in _coroutines) if (ReferenceEquals(co._owner, b)) co._done = true;
        }

        // ---- destroying ----

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (t > 0f) _timedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else if (!_pendingDestroy.Exists(o => ReferenceEquals(o, obj))) _pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (obj is GameObject go)
            {
                Component[] comps = go.GetComponentsInChildren<Component>(true);
                foreach (Component c in comps) if (c is Behaviour b && b._live) { b._live = false; Call(b, "OnDisable", null, false); }
                foreach (Component c in comps) if (c is Behaviour b && b._awoken) Call(b, "OnDestroy", null, false);
                foreach (Component c in comps) { c._destroyed = true; if (c is Behaviour b) StopCoroutines(b); }
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) { GameObject g = t.gameObject; g._destroyed = true; _all.RemoveAll(x => ReferenceEquals(x, g)); }
                go.transform._parent?._children.RemoveAll(c => ReferenceEquals(c, go.transform));
                go.transform._parent = null;
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component comp)
            {
                if (comp is Behaviour b)
                {
                    if (b._live) { b._live = false; Call(b, "OnDisable", null, false); }
                    if (b._awoken) Call(b, "OnDestroy", null, false);
                    StopCoroutines(b);
                }
                comp._destroyed = true;
                comp.gameObject._components.RemoveAll(c => ReferenceEquals(c, comp));
            }
            else obj._destroyed = true;
        }

        // ---- messages ----

        static MethodInfo Find(Type type, string name)
        {
            if (!_methods.TryGetValue(type, out var byName)) _methods[type] = byName = new Dictionary<string, MethodInfo>();
            if (byName.TryGetValue(name, out MethodInfo mi)) return mi;
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { mi = m; break; }
            return byName[name] = mi;
        }

        // Calls the named method if the target has one; returns whether it had.
        internal static bool Call(Object target, string name, object arg, bool withArg)
        {
            MethodInfo mi = Find(target.GetType(), name);
            if (mi == null) return false;
            Invoke(target, mi, arg, withArg);
            return true;
        }

        static object Invoke(Object target, MethodInfo mi, object arg, bool withArg)
        {
            if (mi == null) return null;
            ParameterInfo[] ps = mi.GetParameters();
            if (ps.Length == 1 && !withArg)
            {
                Debug.LogError("Failed to call function " + mi.Name + " of class " + target.GetType().Name + ": it requires 1 parameter.");
                return null;
            }
            try { return mi.Invoke(target, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); return null; }
            catch (ArgumentException) { Debug.LogError("Failed to call function " + mi.Name + " of class " + target.GetType().Name + ": it takes a " + ps[0].ParameterType.Name + ", not a " + arg.GetType().Name + "."); return null; }
        }

        // ---- coroutines ----

        static void RunCoroutines(Type phase)
        {
            _tick++;
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._done) continue;
                if (co._owner._destroyed) { co._done = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        static bool Ready(Coroutine co, Type phase)
        {
            object w = co._wait;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) return phase == w.GetType() && _tick > co._waitTick;
            if (phase != null || Time.frameCount <= co._waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co._until;
            if (w is WaitForSecondsRealtime) return Time.unscaledTime >= co._until;
            if (w is Coroutine c) return c._done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested.
        internal static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator top = co._stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e.ToString()); co._done = true; return; }
                if (co._done) return;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) { co._done = true; return; }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = yielded; co._waitFrame = Time.frameCount; co._waitTick = _tick;
                if (yielded is WaitForSeconds ws) co._until = Time.time + ws._seconds;
                if (yielded is WaitForSecondsRealtime wr) co._until = Time.unscaledTime + wr._seconds;
                return;
            }
        }

        // ---- Instantiate ----

        // Clones a GameObject hierarchy (or a Component's object, or a ScriptableObject). Serialized
        // fields are copied (public or [SerializeField], deep for arrays, lists, [Serializable]
        // classes and structs); references into the cloned hierarchy are remapped, others kept.
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> place)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                map[so] = copy;
                CopyFields(so, copy, typeof(ScriptableObject), map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObjects(src, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, null, map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            rt.localScale = st.localScale;
            if (place != null) { rt.SetParent(parent, false); rt.position = place.Item1; rt.rotation = place.Item2; }
            else if (parent != null && !worldSpace) { rt.localPosition = st.localPosition; rt.localRotation = st.localRotation; rt.SetParent(parent, false); }
            else { rt.localPosition = st.position; rt.localRotation = st.rotation; rt.SetParent(parent, true); }
            RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CloneObjects(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType()) { tag = src.tag, layer = src.layer, _activeSelf = src._activeSelf };
            map[src] = go;
            Transform t = go.transform, s = src.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            map[s] = t; pairs.Add(new KeyValuePair<Component, Component>(s, t));
            foreach (Component c in src._components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                go._components.Add(copy);
                map[c] = copy; pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform ch in s._children)
            {
                Transform nt = CloneObjects(ch.gameObject, map, pairs).transform;
                nt._parent = t; t._children.Add(nt);
            }
            return go;
        }

        static readonly Type[] _engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != stop && Array.IndexOf(_engineBases, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && TryCopy(f.GetValue(from), f.FieldType, map, depth, out object v)) f.SetValue(to, v);
        }

        static bool TryCopy(object v, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v != null && map.TryGetValue(v, out object m)) result = m;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (v is Events.UnityAction a)
            {
                // A persistent call whose target lies in the clone calls the clone's component.
                if (a.Target != null && map.TryGetValue(a.Target, out object to)) result = Delegate.CreateDelegate(type, to, a.Method);
                return true;
            }
            if (depth > 10 || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                if (v == null) { result = Array.CreateInstance(type.GetElementType(), 0); return true; }
                var src = (Array)v; var arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopy(src.GetValue(i), type.GetElementType(), map, depth + 1, out object e)) arr.SetValue(e, i);
                result = arr; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                if (v != null)
                    foreach (object x in (IList)v)
                        list.Add(TryCopy(x, type.GetGenericArguments()[0], map, depth + 1, out object e) ? e : null);
                result = list; return true;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine") return true;
            if ((type.Attributes & TypeAttributes.Serializable) == 0 || (type.Namespace ?? "").StartsWith("System")) return false;
            if (v == null) { if (type.IsValueType) return true; v = Activator.CreateInstance(type, true); }
            object copy = type.IsValueType ? v : Activator.CreateInstance(type, true);
            CopyFields(v, copy, null, map, depth + 1);
            result = copy; return true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing and hands back an operation that is already done, unlike Unity, which
        /// frees unused assets and may finish in a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        /// <summary>
        /// Ignores which scene this struct names: it returns every live root object except assets
        /// and DontDestroyOnLoad ones, while Unity returns only the roots of that scene.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return EngineLoop._all.FindAll(g => !g._destroyed && g.transform.parent == null && !g._prefab && !g._dontDestroy).ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        static Scene _active = new Scene { name = "" };
        static string _pendingName;
        static AsyncOperation _pendingOp;

        // The host registers what each scene holds: the action builds its objects.
        public static void Register(string name, Action build)
        {
            _scenes.RemoveAll(s => s.Key == name);
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return _active; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!_scenes.Exists(s => s.Key == sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return new AsyncOperation();
            }
            _pendingName = sceneName;
            // The whole load runs at the start of the next Step, and isDone turns true in that
            // frame. Unity spreads a load over frames, and this stub's AsyncOperation has no
            // progress or allowSceneActivation as Unity's has.
            return _pendingOp = new AsyncOperation();
        }

        // At the start of the next frame: the old scene's root objects go (not DontDestroyOnLoad ones,
        // nor assets), the new scene is built, then its objects wake up.
        internal static void ProcessLoad()
        {
            if (_pendingName == null) return;
            string name = _pendingName; AsyncOperation op = _pendingOp;
            _pendingName = null; _pendingOp = null;
            foreach (GameObject go in EngineLoop._all.ToArray())
                if (!go._destroyed && go.transform.parent == null && !go._dontDestroy && !go._prefab) EngineLoop.DestroyNow(go);
            int index = _scenes.FindIndex(s => s.Key == name);
            _active = new Scene { name = name };
            EngineLoop._levelLoadTime = Time.time;
            EngineLoop._loading = true;
            try { _scenes[index].Value(); }
            finally { EngineLoop._loading = false; }
            EngineLoop.RefreshAll();
            op.isDone = true;
        }

        internal static void ResetScenes()
        {
            _scenes.Clear(); _pendingName = null; _pendingOp = null;
            _active = new Scene { name = "" };
        }
    }
}
