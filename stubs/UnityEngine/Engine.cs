// Stand-in for the Unity engine: the frame loop, script lifecycle, coroutines, scenes and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done, waitsAtEnd;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 0.02 with no setter, unlike Unity, where fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeSinceLevelLoad { get { return time - Engine.levelLoadTime; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class Input
    {
        internal static bool held, down, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub, so code that checks for the editor takes the editor path even
        /// outside one.
        /// </summary>
        public static bool isEditor { get { return true; } }
        // A licence check: the stand-in has no Pro licence, and nothing here grants one.
        public static bool HasProLicense() { return false; }
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get { return Engine.SceneName(loadedLevel); } }
        /// <summary>
        /// This stub only prints the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[Application] open URL " + url); }
        public static void LoadLevel(string name) { Engine.pendingLoad = Engine.SceneIndex(name); }
        public static void LoadLevel(int index) { Engine.pendingLoad = index; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { scene = Engine.SceneIndex(name), allowSceneActivation = true };
            Engine.asyncLoads.Add(op);
            return op;
        }
    }

    /// <summary>The host's side of the stand-in engine: scenes, frames, input and counters.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Exceptions thrown by scripts (and errors the engine reports), as Unity's console counts them.</summary>
        public static int ExceptionCount { get { return Engine.exceptions; } }

        public static void RegisterScene(int index, string name, Action build) { Engine.scenes[index] = Tuple.Create(name, build); }

        /// <summary>Destroys everything and starts a scene as the first one (no OnLevelWasLoaded).</summary>
        public static void Start(string scene)
        {
            foreach (GameObject g in Engine.objects.ToList()) g.keepOnLoad = false;
            Engine.asyncLoads.Clear();
            Engine.pendingLoad = -1;
            Time.timeScale = 1f;
            Time.time = Engine.realTime = 0f;
            Engine.exceptions = 0;
            // A fixed seed, so every start replays the same random numbers; Unity seeds its
            // generator differently on each run.
            Random.InitState(1);
            Engine.Load(Engine.SceneIndex(scene), true);
        }

        public static void Frame() { Engine.Frame(); }

        /// <summary>The project's Script Execution Order setting: each frame, scripts of a lower order
        /// start and update first; the others keep order 0 and run in creation order.</summary>
        public static void SetExecutionOrder(Type script, int order) { Engine.executionOrder[script] = order; }

        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            Input.mousePosition = screenPosition;
            if (pressed && !Input.held) Input.down = true;
            if (!pressed && Input.held) Input.up = true;
            Input.held = pressed;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour m in Engine.scripts.ToList())
                if (!m.destroyed && m.gameObject.activeInHierarchy) Engine.Send(m, "OnApplicationPause", paused);
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        internal static readonly Dictionary<int, Tuple<string, Action>> scenes = new Dictionary<int, Tuple<string, Action>>();
        internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static bool loading;
        internal static int pendingLoad = -1, frame, exceptions;
        internal static float levelLoadTime, realTime;
        static bool atEndOfFrame;

        internal static IEnumerable<Component> Live()
        {
            foreach (Component c in components.ToList()) if (!c.destroyed) yield return c;
        }

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour m) scripts.Add(m);
            if (c is Camera cam) cameras.Add(cam);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D body) bodies.Add(body);
        }

        internal static string SceneName(int index) { return scenes.ContainsKey(index) ? scenes[index].Item1 : ""; }
        internal static int SceneIndex(string name)
        {
            foreach (var s in scenes) if (s.Value.Item1 == name) return s.Key;
            // Throws for an unknown name, while Unity's LoadLevel logs an error instead.
            throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it is not in the build settings");
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            exceptions++;
            Console.WriteLine("Exception: " + e);
        }

        internal static void Error(string message)
        {
            exceptions++;
            Console.WriteLine("Error: " + message);
        }

        // Unity finds its messages on the script's class and its bases, private ones included.
        internal static MethodInfo Method(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[key] = found;
        }

        /// <summary>Calls a script message, with or without its one parameter, and reports what it throws.</summary>
        internal static void Send(MonoBehaviour m, string message, object arg = null)
        {
            MethodInfo method = Method(m.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (Exception e) { Report(e); }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                if (!m.destroyed && m.enabled) Send(m, message, arg);
        }

        // Awake (once) and OnEnable, per component, when an object becomes active.
        internal static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (!go.activeInHierarchy) return;
                Awaken(c);
            }
        }

        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour am) Send(am, "Awake");
                if (c is AudioSource a && a.playOnAwake && a.enabled) a.Play();
            }
            if (c is MonoBehaviour m && m.enabled && c.gameObject.activeInHierarchy && !m.destroyed) Send(m, "OnEnable");
        }

        static void Enable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            Awaken(go);
            foreach (Transform child in go.transform.children.ToList()) Enable(child.gameObject);
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour m)
                {
                    StopCoroutines(m, null);
                    if (m.enabled && m.awoken) Send(m, "OnDisable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Disable(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.active == value) return;
            bool was = go.activeInHierarchy;
            go.active = value;
            ActiveChanged(go, was);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (loading) return;
            bool now = go.activeInHierarchy;
            if (now && !was) Enable(go);
            else if (was && !now) Disable(go);
        }

        /// <summary>
        /// A destroyed component is only flagged here and stays in its object's list; Unity removes
        /// it at the end of the frame and sends OnDisable and OnDestroy.
        /// </summary>
        internal static void Destroy(Object o)
        {
            GameObject go = o as GameObject;
            if (go == null) { if (o is Component c) c.destroyed = true; return; }
            if (go.pendingDestroy) return;
            go.pendingDestroy = true;
            destroyQueue.Add(go);
        }

        /// <summary>
        /// Only OnDisable is sent on the way out; this stub never sends OnDestroy, which Unity
        /// does.
        /// </summary>
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Disable(go);
            MarkDestroyed(go);
            Transform p = go.transform.parent;
            if (!ReferenceEquals(p, null)) p.children.Remove(go.transform);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour m) StopCoroutines(m, null);
            }
            go.destroyed = true;
        }

        static void FlushDestroyed()
        {
            foreach (GameObject go in destroyQueue.ToList()) DestroyNow(go);
            destroyQueue.Clear();
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            scripts.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, map);
            foreach (var pair in map)
            {
                if (!(pair.Value is Component c) || c is Transform) continue;
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object target;
                        if (f.GetValue(c) is Object v && map.TryGetValue(v, out target)) f.SetValue(c, target);
                    }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (!loading) Enable(copy);
            return copy;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasLoading = loading;
            loading = true;
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // A memberwise copy shares list and array fields with the original and also copies
                // private unserialized fields, whereas Unity's Instantiate copies serialized data
                // only.
                Component k = (Component)memberwiseClone.Invoke(c, null);
                k.owner = copy;
                k.awoken = k.started = false;
                copy.components.Add(k);
                Register(k);
                map[c] = k;
            }
            foreach (Transform child in source.transform.children) Clone(child.gameObject, copy.transform, map);
            loading = wasLoading;
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            if (!owner.gameObject.activeInHierarchy)
            {
                Error("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (method == null || c.method == method)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Report(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            c.waitsAtEnd = atEndOfFrame;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
        }

        static bool Ready(Coroutine c)
        {
            if (c.done || c.wait is WaitForEndOfFrame || c.frame >= frame) return false;
            if (c.wait is WaitForSeconds) return Time.time >= c.until;
            if (c.wait is AsyncOperation op) return op.isDone;
            if (c.wait is Coroutine other) return other.done;
            return true;
        }

        static bool Running(MonoBehaviour m) { return m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy; }

        internal static void Frame()
        {
            frame++;
            realTime += EngineHost.FrameTime;
            // Every frame lasts a fixed 1/60 second scaled by timeScale; Unity measures the real
            // time of each frame.
            Time.deltaTime = EngineHost.FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            // Physics steps once per frame by that frame's time; Unity steps it at fixed
            // intervals, zero or more times a frame.
            Physics2D.Step(Time.deltaTime);

            // This loop sends only Start and then Update; LateUpdate, which Unity sends after
            // Update, is not sent here.
            List<MonoBehaviour> live = scripts.OrderBy(m => executionOrder.GetValueOrDefault(m.GetType())).ToList();
            foreach (MonoBehaviour m in live)
                if (!m.started && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy) { m.started = true; Send(m, "Start"); }
            // What turns on during the updates waits for the next frame's.
            foreach (MonoBehaviour m in live.Where(Running).ToList())
                if (Running(m)) Send(m, "Update");

            foreach (Coroutine c in coroutines.ToList()) if (Ready(c)) Step(c);

            atEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && c.wait is WaitForEndOfFrame && (c.frame < frame || !c.waitsAtEnd)) Step(c);
            atEndOfFrame = false;

            Input.down = Input.up = false;
            FlushDestroyed();

            foreach (AsyncOperation op in asyncLoads.ToList())
            {
                // Progress rises by 0.9 / 60 = 0.015 a frame, so every load reaches 0.9 after 60
                // frames, however big the scene; in Unity the pace follows the real loading.
                op.progress = Math.Min(0.9f, op.progress + 0.9f / 60f);
                if (op.progress >= 0.9f && op.allowSceneActivation && pendingLoad < 0)
                {
                    asyncLoads.Remove(op);
                    pendingLoad = op.scene;
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingLoad >= 0)
            {
                int scene = pendingLoad;
                pendingLoad = -1;
                Load(scene, false);
            }
        }

        /// <summary>Loads a scene as Unity does: the old objects go, the builder makes and fills the new
        /// ones, then Awake and OnEnable run per object in creation order, then OnLevelWasLoaded.</summary>
        internal static void Load(int index, bool first)
        {
            foreach (GameObject go in objects.ToList())
                if (ReferenceEquals(go.transform.parent, null) && !go.keepOnLoad) DestroyNow(go);
            FlushDestroyed();
            asyncLoads.Clear();
            Physics2D.contacts.Clear();
            Application.loadedLevel = index;
            levelLoadTime = Time.time;

            int start = objects.Count;
            loading = true;
            try { scenes[index].Item2(); }
            finally { loading = false; }
            foreach (GameObject go in objects.Skip(start).ToList())
                foreach (Component c in go.components.ToList())
                    if (!c.awoken && go.activeInHierarchy && !go.pendingDestroy) Awaken(c);
            if (!first)
                foreach (MonoBehaviour m in scripts.ToList())
                    if (!m.destroyed && m.gameObject.activeInHierarchy && !m.gameObject.pendingDestroy) Send(m, "OnLevelWasLoaded", index);
            FlushDestroyed();
        }
    }
}
