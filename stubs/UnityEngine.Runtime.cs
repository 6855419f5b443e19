// Stand-in for the Unity engine's runtime (UnityEngine): Object, GameObject, Component, Transform, MonoBehaviour,
// BoxCollider2D, Physics2D, Camera, and Engine, which plays the Unity player's part: scenes, the frame loop, field
// filling, Instantiate, Destroy, input, triggers and the loop's task scheduler. Headless and deterministic.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    // A destroyed object compares equal to null, as in Unity.
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value ?? ""; }

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;

        internal Object CopyObject()
        {
            var o = (Object)MemberwiseClone();
            o.id = ++lastId;
            o.destroyed = false;
            o.AfterCopy();
            return o;
        }

        internal virtual void AfterCopy() { }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
        public override int GetHashCode() => id;

        /// <summary>
        /// Only a whole game object can be destroyed here, and there is no delay argument; Unity's
        /// Destroy also accepts components and other objects and takes an optional delay in
        /// seconds.
        /// </summary>
        public static void Destroy(GameObject obj) { Engine.Destroy(obj); }
        /// <summary>
        /// Only a game object can be copied here; Unity's Instantiate also copies components and
        /// other objects, and has overloads that take a position and rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Engine.Instantiate(original, null);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Instantiate(original, parent);

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        /// <summary>
        /// Only components are searched, so asking for GameObject always gives null here, whereas
        /// Unity can return a game object.
        /// </summary>
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)Engine.FindAll(typeof(T), includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T), false).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool selfActive = true, isPrefab;
        internal int serial;
        string objectTag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            // Every new game object gets a RectTransform here; in Unity a plain new GameObject
            // gets a Transform, so code that tests for a RectTransform sees a difference.
            tr = new RectTransform();
            tr.go = this;
            comps.Add(tr);
            Engine.Register(this);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any string is accepted as a tag here, and null becomes "Untagged"; Unity throws for a
        /// tag that is not defined in the project's tag manager.
        /// </summary>
        public string tag { get => objectTag; set => objectTag = value ?? "Untagged"; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTr)
                    if (!t.go.selfActive) return false;
                return true;
            }
        }
        public void SetActive(bool value) { Engine.SetActive(this, value); }
        public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));

        internal Component Find(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);

        // An engine component type (not a project MonoBehaviour) is added blank on first request.
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        /// <summary>
        /// For a missing engine component Unity returns null; only this stub adds one.
        /// </summary>
        public Component GetComponent(Type type) => Find(type) ?? Engine.AutoAdd(this, type);
        // Never adds anything.
        public bool TryGetComponent<T>(out T component)
        {
            Component c = Find(typeof(T));
            component = c == null ? default(T) : (T)(object)c;
            return c != null;
        }
        public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>() => (T)(object)InChildren(tr, typeof(T));

        static Component InChildren(Transform t, Type type)
        {
            if (!t.go.activeInHierarchy) return null;
            Component c = t.go.Find(type);
            foreach (Transform k in t.kids)
                if (c == null) c = InChildren(k, type);
            return c;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName); }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        /// <summary>
        /// Unity's Component.tag can also be set, which changes the game object's tag; here it is
        /// read-only.
        /// </summary>
        public string tag { get => go.tag; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();

        internal virtual void OnAdded() { }
        internal virtual void OnBecameActive() { }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled { get => on; set { if (on == value) return; on = value; Engine.EnabledChanged(this); } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, atEndOfFrame;
        internal int readyFrame;
        internal double readyTime;
        internal Coroutine() { }
    }

    // Rotation is not applied to positions.
    public class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, le, ls = Vector3.one;

        internal Transform() { }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
        static Vector3 Norm(Vector3 e) => new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f));

        public Transform parent { get => parentTr; set => SetParent(value, true); }
        public int childCount => kids.Count;
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 position
        {
            get => parentTr == null ? lp : parentTr.position + Vector3.Scale(parentTr.lossyScale, lp);
            set => lp = parentTr == null ? value : Div(value - parentTr.position, parentTr.lossyScale);
        }
        public Vector3 localScale { get => ls; set => ls = value; }
        internal Vector3 lossyScale => parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls);
        public Vector3 localEulerAngles { get => Norm(le); set => le = value; }
        public Vector3 eulerAngles
        {
            // World angles are the component-by-component sum of the parent's and the local
            // angles. This agrees with Unity only while every rotation is about a single axis.
            get => parentTr == null ? Norm(le) : Norm(parentTr.eulerAngles + le);
            set => le = parentTr == null ? value : value - parentTr.eulerAngles;
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (!Alive(p)) p = null;
            if (ReferenceEquals(p, parentTr)) return;
            for (Transform t = p; t != null; t = t.parentTr)
                if (ReferenceEquals(t, this)) { Debug.LogError("Can't make a transform a child of itself."); return; }
            Vector3 wp = position, we = eulerAngles, ws = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTr != null) parentTr.kids.Remove(this);
            parentTr = p;
            if (p != null) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            Engine.HierarchyChanged(go, wasActive);
        }

        public void Translate(Vector3 translation) { position += translation; }

        // Child i; the missing blank children up to i are created (the unwritten scene).
        public Transform GetChild(int index)
        {
            // Unity also throws this for an index at or past childCount; here only a negative
            // index throws, and a larger index grows the child list.
            if (index < 0) throw new UnityException("Transform child out of bounds");
            while (kids.Count <= index) Attach(new GameObject("#" + kids.Count).tr);
            return kids[index];
        }

        internal void Attach(Transform child) { child.parentTr = this; kids.Add(child); }

        internal virtual void CopyFrom(Transform s) { lp = s.lp; le = s.le; ls = s.ls; }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Anchors and pivot play no part here, because the anchored position is just the local x
        /// and y. Unity measures it from the anchor reference point to the pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
        internal override void CopyFrom(Transform s) { base.CopyFrom(s); sizeDelta = ((RectTransform)s).sizeDelta; }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract Bounds bounds { get; }
        internal override void OnAdded() { Engine.colliders.Add(this); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        /// <summary>
        /// There is no offset, and rotation is ignored: the box is centred on the transform's
        /// position and sized by the lossy scale. Unity's BoxCollider2D applies its offset and the
        /// object's rotation.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public static class Physics2D
    {
        // The topmost: smallest world z, then the newest.
        public static Collider2D OverlapPoint(Vector2 point) => Engine.TopCollider(point);
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A camera added here starts orthographic; in Unity a newly added Camera is perspective by
        /// default.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public static Camera main => Engine.MainCamera();

        /// <summary>
        /// The projection is always orthographic and ignores the camera's rotation. The
        /// orthographic flag is never read, whereas Unity projects in perspective when it is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => ToWorld(transform.position, orthographicSize, p);
        public Vector3 WorldToScreenPoint(Vector3 p) => ToScreen(transform.position, orthographicSize, p);
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }

        static float Aspect => (float)Screen.width / Screen.height;
        internal static Vector3 ToWorld(Vector3 cam, float size, Vector3 p) =>
            new Vector3(cam.x + (p.x / Screen.width * 2f - 1f) * size * Aspect, cam.y + (p.y / Screen.height * 2f - 1f) * size, cam.z + p.z);
        internal static Vector3 ToScreen(Vector3 cam, float size, Vector3 p) =>
            new Vector3(((p.x - cam.x) / (size * Aspect) + 1f) * 0.5f * Screen.width, ((p.y - cam.y) / size + 1f) * 0.5f * Screen.height, p.z - cam.z);

        internal override void OnAdded() { Engine.cameras.Add(this); }
    }

    sealed class LoopScheduler : TaskScheduler
    {
        readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
        protected override void QueueTask(Task task) { queue.Enqueue(task); }
        // Its tasks run only from the queue, at the start of a frame.
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
        protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();
        internal void RunQueued()
        {
            int n = queue.Count;
            for (int i = 0; i < n && queue.TryDequeue(out Task t); i++)
            {
                TryExecuteTask(t);
                if (t.IsFaulted && t.Exception != null)
                {
                    Exception e = t.Exception.InnerException ?? t.Exception;
                    t.Exception.Handle(x => true);
                    Engine.Report(e);
                }
            }
        }
        internal void Clear() { while (queue.TryDequeue(out Task t)) { } }
    }

    public static class Engine
    {
        public static float FrameTime = 0.05f;
        public static bool QuitRequested;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static TextWriter LogWriter = Console.Out;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string CurrentScene { get; private set; }

        static string dataPath;
        // Env GARDEN_DATA_DIR, else <current dir>/playerdata.
        public static string DataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GARDEN_DATA_DIR");
                if (dataPath == null) dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "playerdata") : env;
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        internal static double now;
        // The machine's UTC clock at launch (or at Reset); UTime adds the simulated time since.
        internal static DateTime LaunchUtc = DateTime.UtcNow;
        internal static bool pressing;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();

        static int frame, serialCounter, invokeSerial;
        static bool building, inStep, endOfFramePhase;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly LoopScheduler scheduler = new LoopScheduler();
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static Collider2D pressedCollider;
        [ThreadStatic] static int depth;
        const double Eps = 1e-6;

        sealed class InvokeEntry { public MonoBehaviour mb; public string method; public double due; public float rate; public int seq; public bool cancelled; }

        internal static TaskScheduler MainThreadScheduler => scheduler;
        static int mainThread = Environment.CurrentManagedThreadId;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Switches scene at the end of the current frame, or at once outside a frame.
        public static void LoadScene(string name)
        {
            if (depth > 0) pendingScene = name;
            else Game(() => DoLoadScene(name));
        }

        public static void Step()
        {
            if (QuitRequested)
                return;
            Game(() =>
            {
                frame++;
                now += FrameTime;
                inStep = true;
                endOfFramePhase = false;
                try
                {
                    Input.BeginFrame();
                    RunPosted();
                    RunStarts();
                    RunTriggers();
                    RunPointer();
                    RunUpdates();
                    RunInvokes();
                    RunCoroutines(false);
                    endOfFramePhase = true;
                    RunCoroutines(true);
                    EndOfFrame();
                }
                finally { inStep = endOfFramePhase = false; }
            }, true);
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Post(Action a) { posted.Enqueue(a); }

        // A UI button press: EventSystem.current.IsPointerOverGameObject() is true during it.
        public static void Press(Action a)
        {
            Game(() =>
            {
                bool before = pressing;
                pressing = true;
                try { SafeCall(a); }
                finally { pressing = before; }
            });
        }

        public static void PointerDown(Vector3 screen)
        {
            Input.mouse = Input.lastFrameMouse = screen;
            Input.pendDown = Input.held = true;
        }
        public static void PointerMove(Vector3 screen) { Input.mouse = screen; }
        public static void PointerUp() { Input.pendUp = true; Input.held = false; }
        public static void Scroll(float d) { Input.pendScroll += d; }

        public static void Tap(Vector2 world) { PointerDown(ToScreen(world)); Step(); PointerUp(); Step(); }

        public static void SendPause(bool paused)
        {
            Game(() =>
            {
                MonoBehaviour[] all = behaviours.ToArray();
                foreach (MonoBehaviour mb in all)
                    if (!mb.destroyed && Live(mb.go) && mb.go.activeInHierarchy) CallMessage(mb, "OnApplicationPause", paused);
            });
        }

        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        // For the scene set-up: these fields stay null at the field filling.
        public static void LeaveNull(Component component, params string[] fieldNames)
        {
            if (!leaveNull.TryGetValue(component, out HashSet<string> names)) leaveNull[component] = names = new HashSet<string>();
            names.UnionWith(fieldNames);
        }

        public static IEnumerable<GameObject> AllObjects() => SceneObjects().ToList();

        public static void Reset()
        {
            foreach (GameObject g in objects) MarkDestroyed(g.tr);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear(); scenes.Clear(); leaveNull.Clear();
            pendingDestroy.Clear(); invokes.Clear(); coroutines.Clear(); touching.Clear(); methodCache.Clear(); Errors.Clear();
            while (posted.TryDequeue(out Action a)) { }
            scheduler.Clear();
            Input.Reset();
            PlayerPrefs.ResetCache();
            Random.InitState(0);
            Social.ProgressReports.Clear();
            Application.platform = Application.EnvPlatform();
            LaunchUtc = DateTime.UtcNow;
            now = frame = 0;
            pendingScene = CurrentScene = null;
            pressedCollider = null;
            QuitRequested = pressing = building = inStep = endOfFramePhase = false;
            mainThread = Environment.CurrentManagedThreadId;
        }

        // Runs game code on the loop; outside a frame it ends with the end-of-frame work. As on Unity's main thread, game
        // code sees the default task scheduler, so a plain ContinueWith runs on a worker thread.
        static void Game(Action body, bool isStep = false)
        {
            if (depth > 0) { body(); return; }
            depth++;
            try
            {
                body();
                if (!isStep) EndOfFrame();
            }
            finally { depth--; }
        }

        // The engine's API answers on the main thread only (the thread that started the player or the test).
        internal static void MainThreadOnly(string api)
        {
            if (Environment.CurrentManagedThreadId != mainThread) throw new UnityException(api + " can only be called from the main thread.");
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        static void SafeCall(Action a) { try { a(); } catch (Exception e) { Report(e); } }

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        // A message's method (private too): the one-parameter one when given an argument, else the parameterless one.
        static MethodInfo FindMessage(Type t, string name, bool withArg)
        {
            if (!methodCache.TryGetValue((t, name), out MethodInfo[] found))
            {
                methodCache[(t, name)] = found = new MethodInfo[2];
                for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == name && !m.IsGenericMethodDefinition && n <= 1 && found[n] == null) found[n] = m;
                    }
            }
            return withArg ? found[1] ?? found[0] : found[0] ?? found[1];
        }

        static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, arg != null);
            if (m == null) return false;
            Invoke(mb, m, arg);
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                if (m.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception e) { Report(e); }
        }

        static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null); }

        internal static void SendMessage(GameObject g, string name)
        {
            Game(() =>
            {
                if (g.destroyed) return;
                if (!g.activeInHierarchy || !SendTo(g, name, null)) Debug.LogError("SendMessage " + name + " has no receiver!");
            });
        }

        internal static void Register(GameObject g) { g.serial = ++serialCounter; objects.Add(g); }

        static bool IsAsset(GameObject g)
        {
            Transform t = g.tr;
            while (t.parentTr != null) t = t.parentTr;
            return t.go.isPrefab;
        }

        static bool Live(GameObject g) => g != null && !building && !g.destroyed && !IsAsset(g);

        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++)
                if (!objects[i].destroyed && !IsAsset(objects[i])) yield return objects[i];
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in SceneObjects().ToList())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                foreach (Component c in g.comps.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static Component AddComponent(GameObject g, Type t)
        {
            Component c = null;
            Game(() =>
            {
                c = (Component)Activator.CreateInstance(t, true);
                c.go = g;
                g.comps.Add(c);
                c.OnAdded();
                if (c is MonoBehaviour mb) behaviours.Add(mb);
                if (Live(g)) Wake(c);
            });
            return c;
        }

        static bool IsProjectBehaviour(Type t) => typeof(MonoBehaviour).IsAssignableFrom(t) && t.Namespace == null;

        static Type Concrete(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            return t;
        }

        internal static Component AutoAdd(GameObject g, Type t)
        {
            if (g.destroyed || t.Namespace == null || !typeof(Component).IsAssignableFrom(t) || typeof(Transform).IsAssignableFrom(t)) return null;
            Type ct = Concrete(t);
            return ct == null ? null : AddComponent(g, ct);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            MainThreadOnly("SetActive");
            if (g.selfActive == value) return;
            bool wasActive = g.activeInHierarchy;
            g.selfActive = value;
            HierarchyChanged(g, wasActive);
        }

        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            bool isActive = g.activeInHierarchy;
            if (wasActive == isActive || !Live(g)) return;
            Game(() => { if (isActive) Activate(g.tr); else Deactivate(g.tr, true); });
        }

        static void Activate(Transform t)
        {
            GameObject g = t.go;
            if (!g.selfActive || g.destroyed) return;
            foreach (Component c in g.comps.ToArray()) Wake(c);
            foreach (Transform k in t.kids.ToArray()) Activate(k);
        }

        // On an active object: OnBecameActive, and for a behaviour Awake (once) and OnEnable.
        static void Wake(Component c)
        {
            GameObject g = c.go;
            if (c.destroyed || !g.activeInHierarchy) return;
            c.OnBecameActive();
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.on && !mb.destroyed && g.activeInHierarchy) SendEnabled(mb, true);
        }

        static void Deactivate(Transform t, bool isRoot)
        {
            GameObject g = t.go;
            if (!isRoot && !g.selfActive) return;
            foreach (Component c in g.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                StopCoroutines(mb);
                SendEnabled(mb, false);
            }
            foreach (Transform k in t.kids.ToArray()) Deactivate(k, false);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.destroyed || !Live(b.go) || !b.go.activeInHierarchy) return;
            Game(() => SendEnabled(mb, mb.on));
        }

        // OnEnable and OnDisable strictly alternate.
        static void SendEnabled(MonoBehaviour mb, bool on)
        {
            if (mb.enableSent == on) return;
            mb.enableSent = on;
            Call(mb, on ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(GameObject obj)
        {
            if (!Object.Alive(obj)) return;
            if (depth > 0) pendingDestroy.Add(obj);
            else Game(() => DestroyNow(obj));
        }

        static void DestroyNow(GameObject obj)
        {
            if (!Object.Alive(obj)) return;
            if (Live(obj))
            {
                if (obj.activeInHierarchy) Deactivate(obj.tr, true);
                CallOnDestroy(obj.tr);
            }
            if (obj.destroyed) return;
            if (obj.tr.parentTr != null) obj.tr.parentTr.kids.Remove(obj.tr);
            obj.tr.parentTr = null;
            MarkDestroyed(obj.tr);
        }

        static void CallOnDestroy(Transform t)
        {
            foreach (Component c in t.go.comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (Transform k in t.kids.ToArray()) CallOnDestroy(k);
        }

        static void MarkDestroyed(Transform t)
        {
            t.go.destroyed = true;
            foreach (Component c in t.go.comps) c.destroyed = true;
            foreach (Transform k in t.kids) MarkDestroyed(k);
        }

        static void Flush()
        {
            while (pendingDestroy.Count > 0)
            {
                GameObject[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (GameObject o in batch) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }

        static void EndOfFrame()
        {
            Flush();
            string s = pendingScene;
            pendingScene = null;
            if (s != null) DoLoadScene(s);
        }

        static void DoLoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.tr.parentTr != null) continue;
                if (IsAsset(g)) MarkDestroyed(g.tr);
                else DestroyNow(g);
            }
            Flush();
            invokes.RemoveAll(e => e.mb.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            touching.Clear();
            pressedCollider = null;

            CurrentScene = name;
            int first = serialCounter;
            building = true;
            try
            {
                SafeCall(build);
                FillFields(objects.Where(g => g.serial > first && !g.destroyed).ToList());
            }
            finally { building = false; }

            foreach (GameObject g in objects.Where(x => x.serial > first).ToList())
            {
                if (!Live(g)) continue;
                foreach (Component c in g.comps.ToArray()) Wake(c);
            }
        }

        const int MaxFillDepth = 4;
        static Queue<MonoBehaviour> fillQueue;
        static readonly Dictionary<object, HashSet<string>> leaveNull = new Dictionary<object, HashSet<string>>(ReferenceEqualityComparer.Instance);

        static void FillFields(List<GameObject> fresh)
        {
            fillQueue = new Queue<MonoBehaviour>();
            foreach (GameObject g in fresh)
                foreach (Component c in g.comps)
                    if (c is MonoBehaviour && !IsEngineType(c.GetType())) fillQueue.Enqueue((MonoBehaviour)c);
            while (fillQueue.Count > 0)
            {
                MonoBehaviour mb = fillQueue.Dequeue();
                if (!mb.destroyed) FillObject(mb, mb, 0);
            }
            fillQueue = null;
            leaveNull.Clear();
        }

        static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));

        static IEnumerable<FieldInfo> InspectorFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                if (!IsEngineType(t))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) yield return f;
        }

        static void FillObject(object obj, Component host, int level)
        {
            leaveNull.TryGetValue(obj, out HashSet<string> keep);
            foreach (FieldInfo f in InspectorFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null && keep != null && keep.Contains(f.Name)) continue;
                object nv = FillValue(f.FieldType, v, f.Name, host, level);
                if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableClass(Type t)
        {
            if (!t.IsClass || t.IsAbstract || t == typeof(string) || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object FillValue(Type t, object v, string name, Component host, int level)
        {
            if (v == null) return MakeValue(t, name, host, level);
            if (v is Object) return v;
            if (v is Array || IsList(v.GetType()))
            {
                var list = (IList)v;
                Type et = v is Array ? t.GetElementType() : v.GetType().GetGenericArguments()[0];
                if (!et.IsValueType && !(v is Array a && a.Rank != 1))
                    for (int i = 0; i < list.Count; i++)
                    {
                        object e = list[i];
                        object ne = FillValue(et, e, name + "[" + i + "]", host, level);
                        if (!ReferenceEquals(e, ne)) list[i] = ne;
                    }
                return v;
            }
            if (level < MaxFillDepth && IsSerializableClass(v.GetType())) FillObject(v, host, level + 1);
            return v;
        }

        static object MakeValue(Type t, string name, Component host, int level)
        {
            if (t == typeof(string)) return "";
            // Unity leaves an unassigned object reference null. This stub fills it instead with a
            // scene behaviour, the main camera or a new blank object, unless LeaveNull named the
            // field.
            if (typeof(Object).IsAssignableFrom(t)) return MakeEngineObject(t, name, host);
            if (level >= MaxFillDepth) return null;
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (IsList(t)) return Activator.CreateInstance(t);
            if (IsSerializableClass(t))
            {
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                object o = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
                FillObject(o, host, level + 1);
                return o;
            }
            return null;
        }

        static GameObject BlankChild(string name, Component host)
        {
            var g = new GameObject(name);
            host.transform.Attach(g.tr);
            return g;
        }

        // A project behaviour comes from the scene, a camera is the main one, anything else is a fresh blank.
        static object MakeEngineObject(Type t, string name, Component host)
        {
            if (t == typeof(GameObject)) return BlankChild(name, host);
            if (typeof(Transform).IsAssignableFrom(t)) return BlankChild(name, host).tr;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (IsProjectBehaviour(t))
                    foreach (GameObject g in SceneObjects())
                    {
                        Component found = g.Find(t);
                        if (found != null) return found;
                    }
                if (t == typeof(Camera))
                {
                    Camera main = FindMainCamera(false);
                    if (main != null) return main;
                }
                Type ct = Concrete(t);
                if (ct == null) return null;
                Component c = AddComponent(BlankChild(name, host), ct);
                if (c is MonoBehaviour && fillQueue != null && !IsEngineType(ct)) fillQueue.Enqueue((MonoBehaviour)c);
                return c;
            }
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!Object.Alive(parent)) parent = null;
            GameObject root = null;
            Game(() =>
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copies = new List<Component>();
                root = CloneTree(original, map, copies);
                root.name = original.name + "(Clone)";
                Transform src = original.tr, rt = root.tr;
                if (parent != null) parent.Attach(rt);
                else { rt.lp = src.position; rt.le = src.eulerAngles; rt.ls = src.lossyScale; }
                foreach (Component c in copies) Remap(c, map, 0);
                if (Live(root) && root.activeInHierarchy) Activate(root.tr);
            });
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> copies)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag;
            g.selfActive = src.selfActive;
            g.tr.CopyFrom(src.tr);
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)c.CopyObject();
                nc.go = g;
                if (nc is MonoBehaviour mb) { mb.awoken = mb.started = mb.enableSent = false; behaviours.Add(mb); }
                g.comps.Add(nc);
                nc.OnAdded();
                map[c] = nc;
                copies.Add(nc);
            }
            foreach (Transform k in src.tr.kids) g.tr.Attach(CloneTree(k.go, map, copies).tr);
            return g;
        }

        static readonly Type[] BookkeepingTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        // Points the references into the copied tree (fields, arrays, lists, serializable classes) at the copy.
        static void Remap(object obj, Dictionary<object, object> map, int level)
        {
            for (Type t = obj.GetType(); t != typeof(object) && Array.IndexOf(BookkeepingTypes, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(obj), nv = CopyValue(v, map, level);
                    if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
                }
        }

        static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyValue(object v, Dictionary<object, object> map, int level)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return null;
            if (v is Array arr)
            {
                var na = (Array)arr.Clone();
                if (!t.GetElementType().IsValueType && level < 10)
                    for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, level + 1), i);
                return na;
            }
            if (IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(level < 10 ? CopyValue(e, map, level + 1) : e);
                return nl;
            }
            if (level < 10 && IsSerializableClass(t))
            {
                object copy = MemberwiseCloneMethod.Invoke(v, null);
                Remap(copy, map, level + 1);
                return copy;
            }
            return v;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { mb = mb, method = method, due = now + Math.Max(0f, time), rate = rate, seq = ++invokeSerial });
        }

        static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.Where(e => !e.cancelled && e.due <= now + Eps).ToList();
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (InvokeEntry e in due)
            {
                if (e.cancelled) continue;
                if (e.mb.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
                MethodInfo m = FindMessage(e.mb.GetType(), e.method, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.method + " couldn't be called.");
                else Invoke(e.mb, m, null);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (Live(mb.go) && !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Game(() => Advance(c));
            return c;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            bool moved;
            try { moved = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); c.done = true; return; }
            if (c.done) return;
            if (!moved) { c.done = true; return; }
            object y = c.routine.Current;
            c.atEndOfFrame = y is WaitForEndOfFrame;
            c.readyFrame = c.atEndOfFrame && inStep && !endOfFramePhase ? frame : frame + 1;
            c.readyTime = y is WaitForSeconds ? now + ((WaitForSeconds)y).seconds : 0;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                MonoBehaviour mb = c.owner;
                if (mb.destroyed || (Live(mb.go) && !mb.go.activeInHierarchy)) { c.done = true; continue; }
                if (c.readyFrame > frame || endOfFrame != c.atEndOfFrame || now < c.readyTime - Eps) continue;
                Advance(c);
            }
            coroutines.RemoveAll(x => x.done);
        }

        static void RunPosted()
        {
            int n = posted.Count;
            for (int i = 0; i < n && posted.TryDequeue(out Action a); i++) SafeCall(a);
            scheduler.RunQueued();
        }

        static bool Runnable(Behaviour mb) => !mb.destroyed && mb.on && Live(mb.go) && mb.go.activeInHierarchy;

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Runnable(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
        }

        static void RunUpdates()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || !Runnable(mb)) continue;
                MethodInfo m = FindMessage(mb.GetType(), "Update", false);
                if (m != null) Invoke(mb, m, null);
            }
        }

        static bool Listens(GameObject g, string name) => g.comps.Any(c => c is MonoBehaviour && FindMessage(c.GetType(), name, true) != null);

        static bool SendTo(GameObject g, string name, object arg)
        {
            if (g.destroyed) return false;
            bool received = false;
            foreach (Component c in g.comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && CallMessage(mb, name, arg)) received = true;
            return received;
        }

        static List<Collider2D> ActiveColliders() => colliders.Where(Runnable).ToList();

        /// <summary>
        /// Unity sends trigger messages only when one of the colliders is a trigger and a
        /// Rigidbody2D takes part. Here any two overlapping active colliders on different objects
        /// trigger, provided either object has a handler.
        /// </summary>
        static void RunTriggers()
        {
            List<Collider2D> cols = ActiveColliders();
            var current = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            if (cols.Count > 1)
            {
                var listen = new bool[cols.Count];
                var bounds = new Bounds[cols.Count];
                for (int i = 0; i < cols.Count; i++)
                {
                    listen[i] = Listens(cols[i].go, "OnTriggerEnter2D") || Listens(cols[i].go, "OnTriggerExit2D");
                    bounds[i] = cols[i].bounds;
                }
                for (int i = 0; i < cols.Count; i++)
                    for (int j = i + 1; j < cols.Count; j++)
                    {
                        if ((!listen[i] && !listen[j]) || ReferenceEquals(cols[i].go, cols[j].go)) continue;
                        Vector3 a0 = bounds[i].min, a1 = bounds[i].max, b0 = bounds[j].min, b1 = bounds[j].max;
                        if (a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y)
                        {
                            Collider2D p = cols[i].id < cols[j].id ? cols[i] : cols[j], q = ReferenceEquals(p, cols[i]) ? cols[j] : cols[i];
                            current[((long)p.id << 32) | (uint)q.id] = new KeyValuePair<Collider2D, Collider2D>(p, q);
                        }
                    }
            }
            var entered = current.Where(kv => !touching.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
            var exited = touching.Where(kv => !current.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
            touching = current;
            foreach (var p in exited)
            {
                SendTo(p.Key.go, "OnTriggerExit2D", p.Value);
                SendTo(p.Value.go, "OnTriggerExit2D", p.Key);
            }
            foreach (var p in entered)
            {
                SendTo(p.Key.go, "OnTriggerEnter2D", p.Value);
                SendTo(p.Value.go, "OnTriggerEnter2D", p.Key);
            }
        }

        internal static Collider2D TopCollider(Vector2 point)
        {
            return ActiveColliders()
                .Where(c => { Bounds b = c.bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; })
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.id).FirstOrDefault();
        }

        static void RunPointer()
        {
            if (Input.downFrame)
            {
                pressedCollider = TopCollider(ToWorld(Input.mouse));
                if (pressedCollider != null) SendTo(pressedCollider.go, "OnMouseDown", null);
            }
            else if (Input.held && Object.Alive(pressedCollider))
                SendTo(pressedCollider.go, "OnMouseDrag", null);
            if (Input.upFrame)
            {
                if (Object.Alive(pressedCollider)) SendTo(pressedCollider.go, "OnMouseUp", null);
                pressedCollider = null;
            }
        }

        static Camera FindMainCamera(bool liveOnly)
        {
            IEnumerable<Camera> list = liveOnly ? cameras.Where(Runnable) : cameras.Where(c => !c.destroyed && !IsAsset(c.go));
            // With no camera tagged MainCamera this falls back to the first camera in the list,
            // whereas Unity's Camera.main gives null in that case.
            return list.FirstOrDefault(c => c.go.tag == "MainCamera") ?? list.FirstOrDefault();
        }

        internal static Camera MainCamera() => FindMainCamera(true);

        public static Vector3 ToScreen(Vector2 world)
        {
            Camera c = MainCamera();
            Vector3 p = c != null ? c.WorldToScreenPoint(world) : Camera.ToScreen(new Vector3(0f, 0f, -10f), 5f, world);
            return new Vector3(p.x, p.y, 0f);
        }

        static Vector2 ToWorld(Vector3 screen)
        {
            Camera c = MainCamera();
            return c != null ? c.ScreenToWorldPoint(screen) : Camera.ToWorld(new Vector3(0f, 0f, -10f), 5f, screen);
        }
    }
}
