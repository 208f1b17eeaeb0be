// Stand-in for the Unity engine's player loop and its static services (Time, Screen, Input,
// Application, PlayerPrefs, Resources, Debug, SceneManager). Engine is the host's handle on it:
// the console start in example/ registers scenes and resources here and runs frames.
// One frame is one fixed step of 0.02 s: Start of new scripts, FixedUpdate, physics (solid bodies
// pushed out of solid colliders, then trigger messages), coroutines waiting on WaitForFixedUpdate,
// Update, Invoke timers, other coroutines, LateUpdate, then a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static string pendingScene;
        internal static double now;
        static int frame;
        static int nextOrder;

        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by scripts; each is also printed, and the frame goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Every line written with Debug.Log.</summary>
        public static readonly List<string> Lines = new List<string>();
        /// <summary>The scene built last, and how many scenes have been built.</summary>
        public static string SceneName { get; private set; }
        public static int LoadCount { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Makes an asset of obj that Resources.Load finds; a GameObject leaves the scene.</summary>
        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.asset = true;
                Forget(go);
            }
            resources.Add((path, asset));
        }

        static void Forget(GameObject go)
        {
            objects.Remove(go);
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb)
                    behaviours.Remove(mb);
            foreach (Transform child in go.transform.children)
                Forget(child.gameObject);
        }

        public static IEnumerable<GameObject> RootObjects() =>
            objects.Where(o => o.transform.parent == null).ToList();

        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void PressMouseButton() { mouseDown = true; }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    Send(mb, "OnApplicationPause", paused);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            now = frame * (double)FixedStep;
            RunStarts();
            Broadcast("FixedUpdate");
            Physics();
            RunCoroutines(true);
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Broadcast("LateUpdate");
            keysDown.Clear();
            mouseDown = false;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject root in RootObjects())
                    if (!root.kept)
                        DestroyObject(root);
                SceneName = name;
                LoadCount++;
                if (scenes.TryGetValue(name, out Action build))
                    build();
                else
                    Debug.LogException(new ArgumentException("Scene '" + name + "' is not registered."));
            }
        }

        /// <summary>As at quit: every object is destroyed, kept ones too, and all registries cleared.</summary>
        public static void Reset()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken)
                    Send(mb, "OnApplicationQuit");
            foreach (GameObject root in RootObjects())
                DestroyObject(root);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            touching.Clear();
            resources.Clear();
            scenes.Clear();
            keysDown.Clear();
            mouseDown = false;
            pendingScene = null;
            frame = 0;
            now = 0;
            QuitRequested = false;
            SceneName = null;
            LoadCount = 0;
            Errors.Clear();
            Lines.Clear();
            PlayerPrefs.Reload();
        }

        // ---- lifecycle ----

        internal static void Register(Component c)
        {
            c.order = nextOrder++;
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed)
                return;
            c.awoken = true;
            if (c is MonoBehaviour mb)
            {
                Send(mb, "Awake");
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    Send(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken)
                    Awaken(c);
                else if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed)
                    Send(mb, "OnEnable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.activeSelf)
                return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled)
                        Send(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject, false);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go == null)
                return;
            foreach (Transform child in go.transform.children.ToArray())
                DestroyObject(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
                return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy)
                        Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                StopCoroutines(mb);
                invokes.RemoveAll(t => t.owner == mb);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform))
                c.gameObject.components.Remove(c);
        }

        internal static Transform ToRectTransform(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.gameObject = go;
            rt.awoken = old.awoken;
            rt.parentTf = old.parentTf;
            if (rt.parentTf != null)
                rt.parentTf.children[rt.parentTf.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.parentTf = rt;
                rt.children.Add(child);
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.SetTransform(rt);
            Register(rt);
            old.destroyed = true;
            return rt;
        }

        internal static GameObject Clone(GameObject src, Transform parent)
        {
            GameObject copy = CloneTree(src, parent, true);
            if (copy.activeInHierarchy)
                Activate(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, bool root)
        {
            Transform st = src.transform;
            var dst = new GameObject(root ? src.name + "(Clone)" : src.name, src.activeSelf, st.GetType());
            dst.tag = src.tag;
            Transform dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            if (st is RectTransform srt)
                ((RectTransform)dt).sizeDelta = srt.sizeDelta;
            dt.parentTf = parent;
            parent?.children.Add(dt);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = dst;
                // Every instance field is copied by value, including private fields Unity would
                // not serialize, while Unity copies only serialized fields and leaves the rest at
                // their defaults. References into the source's hierarchy still point at the
                // source, where Unity redirects them to the matching parts of the clone.
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                            f.SetValue(nc, f.GetValue(c));
                dst.components.Add(nc);
                Register(nc);
            }
            foreach (Transform child in st.children)
                CloneTree(child.gameObject, dt, false);
            return dst;
        }

        /// <summary>Calls a script's method by name, the most derived class's first, private ones too.</summary>
        internal static void Send(MonoBehaviour mb, string method, params object[] args)
        {
            var key = (mb.GetType(), method, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                methods[key] = m;
            }
            if (m == null)
                return;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                    Send(mb, method);
        }

        static void RunStarts()
        {
            for (int round = 0; round < 8; round++)
            {
                var pending = behaviours.Where(mb => mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
                if (pending.Count == 0)
                    return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.destroyed || mb.started)
                        continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.steppedFrame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.waiting = c.routine.Current;
            if (c.waiting is WaitForSeconds w)
                c.resumeAt = now + w.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner)
                    c.done = true;
        }

        static void RunCoroutines(bool fixedStep)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                    continue;
                if (fixedStep ? c.waiting is WaitForFixedUpdate
                    : c.waiting is WaitForSeconds ? now >= c.resumeAt - 1e-6
                    : !(c.waiting is WaitForFixedUpdate) && c.steppedFrame != frame)
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        sealed class InvokeTimer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double next;
            internal float rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new InvokeTimer { owner = owner, method = method, next = now + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (t.owner.destroyed || now < t.next - 1e-6)
                    continue;
                if (t.rate < 0)
                    invokes.Remove(t);
                else
                    t.next += Math.Max(t.rate, FixedStep);
                Send(t.owner, t.method);
            }
        }

        // ---- physics: solid bodies, then triggers ----

        static void Physics()
        {
            var boxes = Boxes();
            PushOutBodies(boxes);
            boxes.Sort((a, b) => a.x0.CompareTo(b.x0));
            var current = new HashSet<(Collider2D, Collider2D)>();
            var events = new List<(string, Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var a = boxes[i];
                for (int j = i + 1; j < boxes.Count && boxes[j].x0 < a.x1; j++)
                {
                    var b = boxes[j];
                    // Unity raises trigger messages only when at least one of the two colliders
                    // has a Rigidbody2D. Here any overlapping pair in which either collider is a
                    // trigger counts, with or without bodies.
                    if ((!a.c.isTrigger && !b.c.isTrigger) || b.y0 >= a.y1 || a.y0 >= b.y1 || b.c.gameObject == a.c.gameObject)
                        continue;
                    var key = a.c.order < b.c.order ? (a.c, b.c) : (b.c, a.c);
                    current.Add(key);
                    events.Add((touching.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D", key.Item1, key.Item2));
                }
            }
            foreach (var key in touching)
                if (!current.Contains(key))
                    events.Add(("OnTriggerExit2D", key.Item1, key.Item2));
            touching = current;
            foreach (var (method, a, b) in events)
            {
                SendToObject(a.gameObject, method, b);
                SendToObject(b.gameObject, method, a);
            }
        }

        static List<(Collider2D c, float x0, float y0, float x1, float y1)> Boxes()
        {
            var boxes = new List<(Collider2D c, float x0, float y0, float x1, float y1)>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component comp in go.components)
                {
                    if (!(comp is Collider2D col) || !col.enabled || col.destroyed)
                        continue;
                    Vector3 p = go.transform.position, s = go.transform.lossyScale;
                    // The box is centred on the object's position and ignores its rotation, while
                    // Unity's box colliders turn with the object.
                    float hx = Math.Abs(col.size.x * s.x) / 2, hy = Math.Abs(col.size.y * s.y) / 2;
                    boxes.Add((col, p.x - hx, p.y - hy, p.x + hx, p.y + hy));
                }
            }
            return boxes;
        }

        // Where two solid colliders overlap, the object with a Rigidbody2D is moved out of the
        // other along the axis of the smaller overlap; a collider without a body stays put.
        static void PushOutBodies(List<(Collider2D c, float x0, float y0, float x1, float y1)> boxes)
        {
            // Solid contacts only move bodies here: no OnCollisionEnter2D or other collision
            // message is sent, unlike Unity's physics.
            for (int i = 0; i < boxes.Count; i++)
            {
                var body = boxes[i];
                if (body.c.isTrigger || body.c.GetComponent<Rigidbody2D>() == null)
                    continue;
                foreach (var other in boxes)
                {
                    float dx = Math.Min(body.x1, other.x1) - Math.Max(body.x0, other.x0);
                    float dy = Math.Min(body.y1, other.y1) - Math.Max(body.y0, other.y0);
                    if (other.c.isTrigger || other.c.gameObject == body.c.gameObject || dx <= 0 || dy <= 0)
                        continue;
                    float mx = 0, my = 0;
                    if (dx < dy)
                        mx = body.x0 + body.x1 < other.x0 + other.x1 ? -dx : dx;
                    else
                        my = body.y0 + body.y1 < other.y0 + other.y1 ? -dy : dy;
                    body = (body.c, body.x0 + mx, body.y0 + my, body.x1 + mx, body.y1 + my);
                    body.c.transform.position += new Vector3(mx, my, 0);
                }
                boxes[i] = body;
            }
        }

        static void SendToObject(GameObject go, string method, Collider2D other)
        {
            if (go == null || other.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Send(mb, method, other);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at the physics step, because each frame here is exactly one 0.02 s step. In Unity,
        /// deltaTime is the real length of the last frame, and FixedUpdate may run zero or several
        /// times per frame.
        /// </summary>
        public static float deltaTime => Engine.FixedStep;
        public static float time => (float)Engine.now;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280×720, whereas Unity reports the real window or display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        /// <summary>
        /// Only the left button (0) can ever be down here. Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    public static class Application
    {
        static string path = ".";

        /// <summary>The data folder; the host sets it.</summary>
        public static string dataPath
        {
            get => path;
            // Read-only in Unity. Here the host sets it, and setting it drops the loaded
            // PlayerPrefs, so the next read comes from the file in the new folder.
            set { path = value; PlayerPrefs.Reload(); }
        }

        /// <summary>Ends the host's loop; the process itself is left to the host.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>Kept in PlayerPrefs.json in Application.dataPath, written on each Set.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.json");

        internal static void Reload() { store = null; }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, Options)); }

        public static int GetInt(string key) => Data.Ints.TryGetValue(key, out int v) ? v : 0;
        public static string GetString(string key) => Data.Strings.TryGetValue(key, out string v) ? v : "";
        /// <summary>
        /// Each Set rewrites the whole file at once, while Unity writes to disk only on
        /// PlayerPrefs.Save or at quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data.Ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.Strings[key] = value; Save(); }
    }

    public static class Resources
    {
        /// <summary>
        /// Only assets registered through Engine.AddResource are found, and the path must equal the
        /// registered one exactly. Unity loads from the project's Resources folders.
        /// </summary>
        public static T Load<T>(string path) where T : Object =>
            Engine.resources.Where(r => r.path == path).Select(r => r.asset).OfType<T>().FirstOrDefault();

        /// <summary>The assets directly in the folder, in the order they were registered.</summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            Engine.resources.Where(r => r.path.StartsWith(path + "/") && r.path.IndexOf('/', path.Length + 1) < 0)
                .Select(r => r.asset).OfType<T>().ToArray();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Lines.Add(message.ToString());
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors.Add(exception);
            Console.Error.WriteLine(exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is built at the end of the frame, after the old one is destroyed.</summary>
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
