// Stand-in for the Unity engine's runtime (UnityEngine): Object, GameObject, Component, Transform/RectTransform,
// Behaviour, MonoBehaviour (messages, Invoke, coroutines), Collider2D/BoxCollider2D, Physics2D, Camera, and the
// Engine class that plays the Unity player's part: scenes, the frame loop, field filling, Instantiate, Destroy,
// input, triggers and the task scheduler of the loop. A plain headless, deterministic stand-in; not Unity's code.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    // ================================================================== Object

    /// <summary>Base of engine objects. A destroyed object compares equal to null and converts to false.</summary>
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return id; }

        internal static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        /// <summary>A field-for-field copy with a new identity (Instantiate's first step).</summary>
        internal Object CopyObject()
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++lastId;
            o.destroyed = false;
            o.AfterCopy();
            return o;
        }

        /// <summary>Lets an engine type give a copy its own inner state (dictionaries, materials).</summary>
        internal virtual void AfterCopy() { }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !Alive(a), bNull = !Alive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object exists) { return Alive(exists); }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyImmediate(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyImmediate(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Instantiate(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Instantiate(original, null, false, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false, true, position, rotation); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Engine.Instantiate(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, null, false, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Instantiate(original, parent, false, true, position, rotation); }

        /// <summary>The first component of type T on an active scene object (GameObject itself for T = GameObject).</summary>
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T), false); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { return (T)FindObjectOfType(typeof(T), includeInactive); }
        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.FindAll(type, includeInactive)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T), false).Cast<T>().ToArray(); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return Engine.FindAll(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false).ToArray(); }
    }

    // ================================================================== GameObject

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool selfActive = true, isPrefab, keepOnLoad;
        internal int serial;
        string objectTag = "Untagged";

        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = new RectTransform();
            tr.go = this;
            comps.Add(tr);
            Engine.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return objectTag; } set { objectTag = value ?? "Untagged"; } }
        public bool CompareTag(string t) { return objectTag == t; }
        public bool activeSelf { get { return selfActive; } }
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

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        internal Component Find(Type t)
        {
            for (int i = 0; i < comps.Count; i++)
                if (t.IsInstanceOfType(comps[i]) && !comps[i].destroyed) return comps[i];
            return null;
        }

        /// <summary>
        /// The first component of that type; an engine component type (not a project MonoBehaviour) is added
        /// blank on first request, as the unwritten scene would have had it.
        /// </summary>
        public T GetComponent<T>()
        {
            Component c = Find(typeof(T)) ?? Engine.AutoAdd(this, typeof(T));
            return c == null ? default(T) : (T)(object)c;
        }
        public Component GetComponent(Type type) { return Find(type) ?? Engine.AutoAdd(this, type); }
        public Component GetComponent(string type)
        {
            foreach (Component c in comps) if (c.GetType().Name == type) return c;
            return null;
        }
        /// <summary>Like GetComponent but never adds anything.</summary>
        public bool TryGetComponent<T>(out T component)
        {
            Component c = Find(typeof(T));
            component = c == null ? default(T) : (T)(object)c;
            return c != null;
        }
        public T[] GetComponents<T>() { return comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return comps.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T c in GetComponentsInChildren<T>(includeInactive)) return c;
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.go.activeInHierarchy) return;
            foreach (Component c in t.go.comps) if (c is T && !c.destroyed) list.Add((T)(object)c);
            foreach (Transform k in t.kids) Collect(k, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                Component c = t.go.Find(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (Transform t = tr; t != null; t = t.parentTr) list.AddRange(t.go.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options, false); }
        public void BroadcastMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver, true); }
        public void BroadcastMessage(string methodName, object parameter) { Engine.SendMessage(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, true); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Engine.SendMessage(this, methodName, parameter, true, options, true); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options, true); }

        /// <summary>An active scene object by name, or by path "a/b/c".</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.tr;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentTr;
                    ok = t != null && t.go.name == parts[i];
                }
                if (ok && (!name.StartsWith("/") || t.parentTr == null)) return g;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.SceneObjects()) if (g.objectTag == tag && g.activeInHierarchy) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.objectTag == tag && g.activeInHierarchy).ToArray();
        }
    }

    // ================================================================== Component, Behaviour

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.tr : null; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go != null ? go.tag : "Untagged"; } set { if (go != null) go.tag = value; } }
        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return go.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>() { return go.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }

        /// <summary>Engine component set-up when first attached (not on copies).</summary>
        internal virtual void OnAdded() { }
        /// <summary>Called when its object becomes active in the hierarchy (engine components' reset).</summary>
        internal virtual void OnBecameActive() { }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled { get { return on; } set { if (on == value) return; on = value; Engine.EnabledChanged(this); } }
        public bool isActiveAndEnabled { get { return on && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMessage(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => routine != null && ReferenceEquals(c.root, routine)); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => ReferenceEquals(c, routine)); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested IEnumerators run inside it).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int kind;              // 0 next frame, 1 seconds, 2 end of frame, 3 wait for something
        internal int readyFrame;
        internal double readyTime;
        internal object waitOn;
        internal Coroutine() { }
    }

    // ================================================================== Transform

    /// <summary>
    /// World position = parent's world position + parent's lossy scale * local position (rotation is kept as
    /// values but not applied to positions).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, le, ls = Vector3.one;

        internal Transform() { }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }
        static Vector3 Norm(Vector3 e) { return new Vector3(Mathf.Repeat(e.x, 360f), Mathf.Repeat(e.y, 360f), Mathf.Repeat(e.z, 360f)); }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return kids.Count; } }
        public bool hasChanged { get; set; }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 position
        {
            get { return parentTr == null ? lp : parentTr.position + Vector3.Scale(parentTr.lossyScale, lp); }
            set { lp = parentTr == null ? value : Div(value - parentTr.position, parentTr.lossyScale); }
        }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale { get { return parentTr == null ? ls : Vector3.Scale(parentTr.lossyScale, ls); } }
        public Vector3 localEulerAngles { get { return Norm(le); } set { le = value; } }
        public Vector3 eulerAngles
        {
            get { return parentTr == null ? Norm(le) : Norm(parentTr.eulerAngles + le); }
            set { le = parentTr == null ? value : value - parentTr.eulerAngles; }
        }
        public Quaternion localRotation { get { return Quaternion.Euler(le); } set { le = value.eulerAngles; } }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetParent(Transform p) { SetParent(p, true); }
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
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

        /// <summary>Moves by the translation in world units (rotation is not applied).</summary>
        public void Translate(Vector3 translation) { position += translation; }
        public void Translate(Vector3 translation, Space relativeTo) { position += translation; }
        public void Translate(float x, float y, float z) { position += new Vector3(x, y, z); }
        public void Translate(float x, float y, float z, Space relativeTo) { position += new Vector3(x, y, z); }
        public void Rotate(Vector3 eulers) { le += eulers; }
        public void Rotate(Vector3 eulers, Space relativeTo) { le += eulers; }
        public void Rotate(float x, float y, float z) { le += new Vector3(x, y, z); }
        public void Rotate(Vector3 axis, float angle) { le += axis.normalized * angle; }
        public void LookAt(Transform target) { }
        public void LookAt(Vector3 worldPosition) { }
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Div(p - position, lossyScale); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return Vector3.Scale(lossyScale, v); }

        /// <summary>Child i; the missing blank children up to i are created (the unwritten scene).</summary>
        public Transform GetChild(int index)
        {
            if (index < 0) throw new UnityException("Transform child out of bounds");
            while (kids.Count <= index)
            {
                var g = new GameObject("#" + kids.Count);
                g.tr.parentTr = this;
                kids.Add(g.tr);
            }
            return kids[index];
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform k in t.kids) if (k.go.name == part) { next = k; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (ReferenceEquals(t, p)) return true; return false; }
        public int GetSiblingIndex() { return parentTr == null ? 0 : parentTr.kids.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentTr == null) return;
            parentTr.kids.Remove(this);
            parentTr.kids.Insert(Mathf.Clamp(index, 0, parentTr.kids.Count), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren() { foreach (Transform k in kids.ToArray()) k.SetParent(null, true); }
        public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }

        internal virtual void CopyFrom(Transform s) { lp = s.lp; le = s.le; ls = s.ls; }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>The local position's x and y.</summary>
        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
        public Vector3 anchoredPosition3D { get { return lp; } set { lp = value; } }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 s = sizeDelta;
            s[(int)axis] = size;
            sizeDelta = s;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) { SetSizeWithCurrentAnchors(edge == Edge.Left || edge == Edge.Right ? Axis.Horizontal : Axis.Vertical, size); }
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
        public void ForceUpdateRectTransforms() { }

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            var r = s as RectTransform;
            if (r == null) return;
            sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
            offsetMin = r.offsetMin; offsetMax = r.offsetMax;
        }
    }

    // ================================================================== physics 2D

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
        internal override void OnAdded() { Engine.colliders.Add(this); }
    }

    /// <summary>Size 1x1 by default, in local units scaled by the lossy scale; offset likewise.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
                return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public bool simulated { get; set; } = true;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>The topmost active enabled collider at the point: smallest world z first, then the newest.</summary>
        public static Collider2D OverlapPoint(Vector2 point) { return Engine.TopCollider(point, -1); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return Engine.TopCollider(point, layerMask); }
        public static Collider2D[] OverlapPointAll(Vector2 point) { return Engine.CollidersAt(point, -1).ToArray(); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask) { return Engine.CollidersAt(point, layerMask).ToArray(); }
        /// <summary>Only the point test (a zero-length ray at origin), which is how taps use it.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, -1); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -1); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Collider2D c = Engine.TopCollider(origin, layerMask);
            return new RaycastHit2D { collider = c, point = origin, distance = 0f };
        }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
        public static int NameToLayer(string layerName)
        {
            switch (layerName) { case "Default": return 0; case "TransparentFX": return 1; case "Ignore Raycast": return 2; case "Water": return 4; case "UI": return 5; }
            return -1;
        }
        public static string LayerToName(int layer) { switch (layer) { case 0: return "Default"; case 2: return "Ignore Raycast"; case 5: return "UI"; } return ""; }
    }

    // ================================================================== Camera

    /// <summary>Always orthographic maths with Screen.width/height and the camera transform's position.</summary>
    public class Camera : Behaviour
    {
        bool aspectSet;
        float aspectValue;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public float aspect { get { return aspectSet ? aspectValue : (float)Screen.width / Screen.height; } set { aspectSet = true; aspectValue = value; } }
        public void ResetAspect() { aspectSet = false; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The scene's enabled camera tagged MainCamera, else the first one.</summary>
        public static Camera main { get { return Engine.MainCamera(); } }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Engine.LiveCameras().ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return Engine.ScreenToWorld(transform.position, orthographicSize, aspect, p); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return Engine.WorldToScreen(transform.position, orthographicSize, aspect, p); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return ScreenToViewportPoint(WorldToScreenPoint(p)); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(ViewportToScreenPoint(p)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public void Render() { }

        internal override void OnAdded() { Engine.cameras.Add(this); }
    }

    // ================================================================== the loop's scheduler

    /// <summary>Runs its tasks on the frame loop: queued tasks run at the start of the next frame.</summary>
    sealed class LoopScheduler : TaskScheduler
    {
        readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
        protected override void QueueTask(Task task) { queue.Enqueue(task); }
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return Engine.OnLoop && TryExecuteTask(task); }
        protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }
        public override int MaximumConcurrencyLevel { get { return 1; } }
        internal void RunQueued()
        {
            int n = queue.Count;
            for (int i = 0; i < n; i++)
            {
                Task t;
                if (!queue.TryDequeue(out t)) break;
                TryExecuteTask(t);
                if (t.IsFaulted && t.Exception != null)
                {
                    Exception e = t.Exception.InnerException ?? t.Exception;
                    t.Exception.Handle(x => true);
                    Engine.Report(e);
                }
            }
        }
        internal void Clear() { Task t; while (queue.TryDequeue(out t)) { } }
    }

    // ================================================================== Engine

    /// <summary>
    /// The Unity player's part, headless: scenes, the frame loop with a fixed simulated step, lifecycle messages,
    /// Invoke and coroutines, end-of-frame Destroy, Instantiate, field filling of the unwritten scene, pointer input,
    /// 2D triggers, and the loop's task scheduler. Everything runs on the calling thread.
    /// </summary>
    public static class Engine
    {
        /// <summary>Simulated seconds per frame (Time.deltaTime at timeScale 1).</summary>
        public static float FrameTime = 0.05f;
        /// <summary>Set by Application.Quit; the player's loop ends on it.</summary>
        public static bool QuitRequested;
        /// <summary>Exceptions caught in game callbacks (also printed, like Unity's console).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Where Debug.Log writes (null: nowhere).</summary>
        public static TextWriter LogWriter = Console.Out;
        /// <summary>Where Resources.Load looks.</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>The scene last loaded.</summary>
        public static string CurrentScene { get; private set; }

        static string dataPath;
        /// <summary>Application.persistentDataPath: env GARDEN_DATA_DIR, else &lt;current dir&gt;/playerdata; created on use.</summary>
        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GARDEN_DATA_DIR");
                    dataPath = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "playerdata") : env;
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        internal static double now, real, levelLoadTime;
        internal static int frame;
        internal static bool pressing, building;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Camera> cameras = new List<Camera>();

        static int serialCounter, invokeSerial;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static string pendingScene;
        static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly LoopScheduler scheduler = new LoopScheduler();
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> touching = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        static Collider2D pressedCollider;
        static bool inStep, endOfFramePhase;
        [ThreadStatic] static bool onLoop;
        [ThreadStatic] static int depth;
        const double Eps = 1e-6;

        sealed class InvokeEntry
        {
            public MonoBehaviour mb;
            public string method;
            public double due;
            public float rate;
            public int seq;
            public bool cancelled;
        }

        /// <summary>Tasks scheduled here run on the loop at the next frame; game code runs with it as TaskScheduler.Current.</summary>
        public static TaskScheduler Scheduler { get { return scheduler; } }
        internal static bool OnLoop { get { return onLoop; } }

        // ------------------------------------------------------------------ public API

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }
        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }

        /// <summary>Switches scene at the end of the current frame, or at once when called outside a frame.</summary>
        public static void LoadScene(string name) { LoadScene(name, null); }

        internal static void LoadScene(string name, AsyncOperation op)
        {
            if (op != null) pendingLoads.Add(op);
            if (depth > 0) { pendingScene = name; return; }
            Game(() => DoLoadScene(name));
        }

        /// <summary>One frame: posted actions and tasks, Start, triggers, pointer messages, Update, Invokes, coroutines,
        /// LateUpdate, end-of-frame coroutines, Destroy and the scene switch.</summary>
        public static void Step()
        {
            Game(() =>
            {
                frame++;
                now += FrameTime * Time.timeScale;
                real += FrameTime;
                inStep = true;
                endOfFramePhase = false;
                try
                {
                    Input.BeginFrame();
                    RunPosted();
                    RunStarts();
                    RunTriggers();
                    RunPointer();
                    RunMessage("Update");
                    RunInvokes();
                    RunCoroutines(false);
                    RunMessage("LateUpdate");
                    endOfFramePhase = true;
                    RunCoroutines(true);
                    EndOfFrame();
                }
                finally
                {
                    inStep = false;
                    endOfFramePhase = false;
                }
            }, true);
        }

        /// <summary>Runs frames until that much game time has passed (stops early on Application.Quit).</summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Thread safe: runs the action on the loop at the next frame.</summary>
        public static void Post(Action a) { posted.Enqueue(a); }

        /// <summary>Runs a UI button handler; EventSystem.current.IsPointerOverGameObject() is true during it.</summary>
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

        public static void PointerDown(Vector2 world)
        {
            Input.pointerWorld = world;
            Input.mouse = ToScreen(world);
            Input.lastFrameMouse = Input.mouse;
            Input.pendDown = true;
            Input.held = true;
        }
        public static void PointerMove(Vector2 world)
        {
            Input.pointerWorld = world;
            Input.mouse = ToScreen(world);
        }
        public static void PointerUp()
        {
            Input.pendUp = true;
            Input.held = false;
        }
        public static void Scroll(float d) { Input.pendScroll += d; }
        /// <summary>Input.GetKeyDown(key) is true during the next frame (e.g. Escape, Android's back button).</summary>
        public static void KeyDown(KeyCode key) { Input.pendKeys.Add(key); }

        public static void Tap(Vector2 world)
        {
            PointerDown(world);
            Step();
            PointerUp();
            Step();
        }

        public static void Drag(Vector2 a, Vector2 b)
        {
            PointerDown(a);
            Step();
            const int moves = 5;
            for (int i = 1; i <= moves; i++)
            {
                PointerMove(Vector2.Lerp(a, b, (float)i / moves));
                Step();
            }
            PointerUp();
            Step();
        }

        /// <summary>OnApplicationPause(paused) then OnApplicationFocus(!paused) to the behaviours of active objects.</summary>
        public static void SendPause(bool paused)
        {
            Application.isFocused = !paused;
            Game(() =>
            {
                MonoBehaviour[] all = behaviours.ToArray();
                foreach (MonoBehaviour mb in all)
                    if (!mb.destroyed && Live(mb.go) && mb.go.activeInHierarchy) CallMessage(mb, "OnApplicationPause", paused, true);
                foreach (MonoBehaviour mb in all)
                    if (!mb.destroyed && Live(mb.go) && mb.go.activeInHierarchy) CallMessage(mb, "OnApplicationFocus", !paused, true);
            });
        }

        /// <summary>A GameObject that is an asset: no lifecycle, never found; Instantiate copies it into the scene.</summary>
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.isPrefab = true;
            return g;
        }

        /// <summary>For the scene set-up: these fields of this component stay null at the field filling (an inspector
        /// field left at None, e.g. a reference the script sets at run time and tests against null).</summary>
        public static void LeaveNull(Component component, params string[] fieldNames)
        {
            HashSet<string> names;
            if (!leaveNull.TryGetValue(component, out names)) leaveNull[component] = names = new HashSet<string>();
            names.UnionWith(fieldNames);
        }

        /// <summary>The scene's objects, roots and children, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects() { return SceneObjects().ToList(); }

        /// <summary>For tests: drops every object, scene, invoke, coroutine, posted action and input; resets time,
        /// PlayerPrefs cache, Errors, QuitRequested, Screen, Application; reseeds Random with 0.
        /// FrameTime, DataPath, ResourcesPath and LogWriter are kept.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); cameras.Clear();
            scenes.Clear(); sceneOrder.Clear(); pendingScene = null; pendingLoads.Clear(); leaveNull.Clear();
            pendingDestroy.Clear(); timedDestroy.Clear(); invokes.Clear(); coroutines.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            scheduler.Clear();
            touching.Clear(); pressedCollider = null;
            Input.Reset();
            now = real = levelLoadTime = 0; frame = 0; Time.timeScale = 1f;
            PlayerPrefs.ResetCache();
            Errors.Clear();
            QuitRequested = false;
            Random.InitState(0);
            Screen.Reset();
            Application.Reset();
            Social.Reset();
            Handheld.VibrateCount = 0;
            CurrentScene = null;
            pressing = building = false;
            inStep = endOfFramePhase = false;
            methodCache.Clear();
        }

        // ------------------------------------------------------------------ running game code

        /// <summary>Runs game code inside a task on the loop's scheduler (so ContinueWith lands on the loop); a
        /// call from outside a frame ends with the end-of-frame work (Destroy, scene switch).</summary>
        internal static void Game(Action body) { Game(body, false); }

        static void Game(Action body, bool isStep)
        {
            if (depth > 0) { body(); return; }
            bool wasOnLoop = onLoop;
            depth++;
            onLoop = true;
            try
            {
                var task = new Task(() =>
                {
                    body();
                    if (!isStep) EndOfFrame();
                });
                task.RunSynchronously(scheduler);
                if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException ?? task.Exception).Throw();
            }
            finally
            {
                depth--;
                onLoop = wasOnLoop;
            }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        static void SafeCall(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        // ------------------------------------------------------------------ messages

        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Methods(Type t, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methodCache.TryGetValue(t, out byName)) methodCache[t] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(x => x.GetParameters().Length == m.GetParameters().Length))
                        list.Add(m);
            found = list.ToArray();
            byName[name] = found;
            return found;
        }

        /// <summary>The method a message of that name calls (private ones too): with one parameter when an argument
        /// is given and such an overload exists, else the parameterless one, else the one-parameter one.</summary>
        internal static MethodInfo FindMessage(Type t, string name, bool withArg)
        {
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in Methods(t, name))
                if (m.GetParameters().Length == 0) zero = m; else one = m;
            return withArg ? one ?? zero : zero ?? one;
        }

        /// <summary>Calls the message if the behaviour has it; exceptions are reported. An IEnumerator result is started
        /// as a coroutine (as Unity does for Start).</summary>
        static bool CallMessage(MonoBehaviour mb, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMessage(mb.GetType(), name, hasArg);
            if (m == null) return false;
            Invoke(mb, m, arg);
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    args = new[] { arg != null || !pt.IsValueType ? arg : Activator.CreateInstance(pt) };
                }
                var routine = m.Invoke(mb, args) as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, m.Name);
            }
            catch (Exception e) { Report(e); }
        }

        static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null, false); }

        internal static void SendMessage(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
        {
            Game(() =>
            {
                if (g.destroyed) return;
                bool received = false;
                var targets = new List<MonoBehaviour>();
                if (broadcast) targets.AddRange(g.GetComponentsInChildren<MonoBehaviour>(false));
                else if (g.activeInHierarchy) targets.AddRange(g.comps.OfType<MonoBehaviour>());
                foreach (MonoBehaviour mb in targets)
                    if (!mb.destroyed && CallMessage(mb, name, arg, hasArg)) received = true;
                if (!received && options == SendMessageOptions.RequireReceiver)
                    Debug.LogError("SendMessage " + name + " has no receiver!");
            });
        }

        // ------------------------------------------------------------------ objects and lifecycle

        internal static void Register(GameObject g)
        {
            g.serial = ++serialCounter;
            objects.Add(g);
        }

        internal static bool IsAsset(GameObject g)
        {
            Transform t = g.tr;
            while (t.parentTr != null) t = t.parentTr;
            return t.go.isPrefab;
        }

        /// <summary>In the running scene: lifecycle messages apply.</summary>
        internal static bool Live(GameObject g) { return g != null && !building && !g.destroyed && !IsAsset(g); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject g = objects[i];
                if (!g.destroyed && !IsAsset(g)) yield return g;
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in SceneObjects().ToList())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) { yield return g; continue; }
                foreach (Component c in g.comps.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        internal static Component AddComponent(GameObject g, Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                throw new ArgumentException("AddComponent: " + t + " is not a concrete component type");
            if (typeof(Transform).IsAssignableFrom(t)) return g.tr;
            Component c = null;
            Game(() =>
            {
                c = (Component)Activator.CreateInstance(t, true);
                c.go = g;
                g.comps.Add(c);
                c.OnAdded();
                Track(c);
                var mb = c as MonoBehaviour;
                if (mb != null && Live(g) && g.activeInHierarchy)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                    if (mb.on && !mb.destroyed && g.activeInHierarchy) SendEnable(mb);
                }
                else if (Live(g) && g.activeInHierarchy) c.OnBecameActive();
            });
            return c;
        }

        static void Track(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
        }

        static bool IsProjectBehaviour(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Namespace == null; }

        static Type Concrete(Type t)
        {
            if (t == typeof(Collider2D)) return typeof(BoxCollider2D);
            if (t == typeof(Renderer)) return typeof(SpriteRenderer);
            if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
            if (t == typeof(UI.Selectable)) return typeof(UI.Button);
            if (t == typeof(Texture)) return typeof(Texture2D);
            if (t.IsAbstract || t.IsInterface || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            return t;
        }

        /// <summary>GetComponent's blank add: engine component types only (a type in a namespace), never a project MonoBehaviour.</summary>
        internal static Component AutoAdd(GameObject g, Type t)
        {
            if (g.destroyed || t.Namespace == null || !typeof(Component).IsAssignableFrom(t) || typeof(Transform).IsAssignableFrom(t)) return null;
            Type ct = Concrete(t);
            return ct == null ? null : AddComponent(g, ct);
        }

        internal static void SetActive(GameObject g, bool value)
        {
            if (g.selfActive == value) return;
            bool wasActive = g.activeInHierarchy;
            g.selfActive = value;
            HierarchyChanged(g, wasActive);
        }

        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            bool isActive = g.activeInHierarchy;
            if (wasActive == isActive || !Live(g)) return;
            Game(() =>
            {
                if (isActive) Activate(g.tr);
                else Deactivate(g.tr, true);
            });
        }

        /// <summary>Awake (first time) and OnEnable on the objects of the subtree that are active in the hierarchy.</summary>
        static void Activate(Transform t)
        {
            GameObject g = t.go;
            if (!g.selfActive || g.destroyed) return;
            foreach (Component c in g.comps.ToArray())
            {
                if (c.destroyed || !g.activeInHierarchy) continue;
                c.OnBecameActive();
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.on && !mb.destroyed && g.activeInHierarchy) SendEnable(mb);
            }
            foreach (Transform k in t.kids.ToArray()) Activate(k);
        }

        /// <summary>OnDisable on the enabled behaviours of the subtree that was active; their coroutines stop.</summary>
        static void Deactivate(Transform t, bool isRoot)
        {
            GameObject g = t.go;
            if (!isRoot && !g.selfActive) return;
            foreach (Component c in g.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                StopCoroutines(mb, x => true);
                SendDisable(mb);
            }
            foreach (Transform k in t.kids.ToArray()) Deactivate(k, false);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || mb.destroyed || !Live(b.go) || !b.go.activeInHierarchy) return;
            Game(() => { if (mb.on) SendEnable(mb); else SendDisable(mb); });
        }

        /// <summary>OnEnable and OnDisable strictly alternate per behaviour.</summary>
        static void SendEnable(MonoBehaviour mb)
        {
            if (mb.enableSent) return;
            mb.enableSent = true;
            Call(mb, "OnEnable");
        }

        static void SendDisable(MonoBehaviour mb)
        {
            if (!mb.enableSent) return;
            mb.enableSent = false;
            Call(mb, "OnDisable");
        }

        // ------------------------------------------------------------------ destroy

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            if (t > 0f) timedDestroy.Add(new KeyValuePair<Object, double>(obj, now + t));
            else if (depth > 0) pendingDestroy.Add(obj);
            else Game(() => DestroyNow(obj));
        }

        internal static void DestroyImmediate(Object obj)
        {
            if (!Object.Alive(obj)) return;
            Game(() => DestroyNow(obj));
        }

        static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            var g = obj as GameObject;
            if (g != null)
            {
                if (Live(g))
                {
                    if (g.activeInHierarchy) Deactivate(g.tr, true);
                    CallOnDestroy(g.tr);
                }
                if (g.destroyed) return;
                if (g.tr.parentTr != null) g.tr.parentTr.kids.Remove(g.tr);
                g.tr.parentTr = null;
                MarkDestroyed(g.tr);
                return;
            }
            var c = obj as Component;
            if (c != null)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                var mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && Live(c.go))
                {
                    StopCoroutines(mb, x => true);
                    SendDisable(mb);
                    Call(mb, "OnDestroy");
                }
                if (c.go != null) c.go.comps.Remove(c);
                c.destroyed = true;
                return;
            }
            obj.destroyed = true;
        }

        static void CallOnDestroy(Transform t)
        {
            foreach (Component c in t.go.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            }
            foreach (Transform k in t.kids.ToArray()) CallOnDestroy(k);
        }

        static void MarkDestroyed(Transform t)
        {
            t.go.destroyed = true;
            foreach (Component c in t.go.comps) c.destroyed = true;
            foreach (Transform k in t.kids) MarkDestroyed(k);
        }

        static void EndOfFrame()
        {
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
            {
                if (timedDestroy[i].Value <= now + Eps)
                {
                    pendingDestroy.Add(timedDestroy[i].Key);
                    timedDestroy.RemoveAt(i);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                DoLoadScene(s);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }

        // ------------------------------------------------------------------ scenes

        static void DoLoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.tr.parentTr != null || g.keepOnLoad) continue;
                if (IsAsset(g)) MarkDestroyed(g.tr);
                else DestroyNow(g);
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            invokes.RemoveAll(e => e.mb.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
            touching.Clear();
            pressedCollider = null;

            CurrentScene = name;
            levelLoadTime = now;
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
                if (!Live(g) || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps.ToArray())
                {
                    if (c.destroyed || !g.activeInHierarchy) continue;
                    var mb = c as MonoBehaviour;
                    if (mb == null) { c.OnBecameActive(); continue; }
                    if (mb.awoken) continue;
                    mb.awoken = true;
                    Call(mb, "Awake");
                    if (mb.on && !mb.destroyed && g.activeInHierarchy) SendEnable(mb);
                }
            }
            AsyncOperation[] ops = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (AsyncOperation op in ops) op.Finish();
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        // ------------------------------------------------------------------ field filling (the unwritten scene)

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

        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace;
            return ns != null && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        /// <summary>The fields Unity's inspector would hold: public (or [SerializeField]) instance fields of the
        /// project's classes (not the engine's own bookkeeping).</summary>
        static IEnumerable<FieldInfo> InspectorFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (IsEngineType(t)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    yield return f;
                }
            }
        }

        static void FillObject(object obj, Component host, int level)
        {
            HashSet<string> keep;
            leaveNull.TryGetValue(obj, out keep);
            foreach (FieldInfo f in InspectorFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null && keep != null && keep.Contains(f.Name)) continue;
                object nv = FillValue(f.FieldType, v, f.Name, host, level);
                if (!ReferenceEquals(v, nv)) f.SetValue(obj, nv);
            }
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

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
            var arr = v as Array;
            if (arr != null)
            {
                if (arr.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < arr.Length; i++)
                    {
                        object e = arr.GetValue(i);
                        object ne = FillValue(t.GetElementType(), e, name + "[" + i + "]", host, level);
                        if (!ReferenceEquals(e, ne)) arr.SetValue(ne, i);
                    }
                return v;
            }
            if (IsList(v.GetType()))
            {
                var list = (IList)v;
                Type et = v.GetType().GetGenericArguments()[0];
                if (!et.IsValueType)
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
            g.tr.parentTr = host.transform;
            host.transform.kids.Add(g.tr);
            return g;
        }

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
                GameObject child = BlankChild(name, host);
                Component c = AddComponent(child, ct);
                if (c is MonoBehaviour && fillQueue != null && !IsEngineType(ct)) fillQueue.Enqueue((MonoBehaviour)c);
                return c;
            }
            Type at = Concrete(t);
            if (at == null) return null;
            var o = (Object)Activator.CreateInstance(at, true);
            o.name = name;
            return o;
        }

        // ------------------------------------------------------------------ instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool hasPosition, Vector3 position, Quaternion rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (srcRoot == null)
            {
                Object copy = original.CopyObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (!Object.Alive(parent)) parent = null;
            Object result = null;
            Game(() =>
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var copies = new List<Component>();
                GameObject root = CloneTree(srcRoot, map, copies);
                root.name = srcRoot.name + "(Clone)";
                Transform src = srcRoot.tr, rt = root.tr;
                if (parent == null)
                {
                    rt.lp = src.position;
                    rt.le = src.eulerAngles;
                    rt.ls = src.lossyScale;
                }
                else
                {
                    rt.parentTr = parent;
                    parent.kids.Add(rt);
                    if (worldStays)
                    {
                        rt.position = src.position;
                        rt.eulerAngles = src.eulerAngles;
                        Vector3 ps = parent.lossyScale, ws = src.lossyScale;
                        rt.ls = new Vector3(ps.x == 0f ? 0f : ws.x / ps.x, ps.y == 0f ? 0f : ws.y / ps.y, ps.z == 0f ? 0f : ws.z / ps.z);
                    }
                }
                if (hasPosition)
                {
                    rt.position = position;
                    rt.rotation = rotation;
                }
                foreach (Component c in copies) Remap(c, map);
                if (Live(root) && root.activeInHierarchy) Activate(root.tr);
                result = (Object)map[original];
            });
            return result;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> copies)
        {
            var g = new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.isStatic = src.isStatic;
            g.selfActive = src.selfActive;
            g.tr.CopyFrom(src.tr);
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)c.CopyObject();
                nc.go = g;
                var mb = nc as MonoBehaviour;
                if (mb != null) { mb.awoken = false; mb.started = false; mb.enableSent = false; }
                g.comps.Add(nc);
                if (nc is Collider2D) colliders.Add((Collider2D)nc);
                if (nc is Camera) cameras.Add((Camera)nc);
                Track(nc);
                map[c] = nc;
                copies.Add(nc);
            }
            foreach (Transform k in src.tr.kids)
            {
                GameObject kg = CloneTree(k.go, map, copies);
                kg.tr.parentTr = g.tr;
                g.tr.kids.Add(kg.tr);
            }
            return g;
        }

        static readonly Type[] BookkeepingTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        /// <summary>Points every reference into the source tree (fields, arrays, lists, serializable classes) at the copy.</summary>
        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != null && Array.IndexOf(BookkeepingTypes, t) < 0; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    object nv = CopyValue(v, map, 0);
                    if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
                }
            }
        }

        static readonly MethodInfo MemberwiseCloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyValue(object v, Dictionary<object, object> map, int level)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null) { object m; return map.TryGetValue(o, out m) ? m : v; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return null;
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t);
            var arr = v as Array;
            if (arr != null)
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
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object fv = f.GetValue(copy);
                        object nfv = CopyValue(fv, map, level + 1);
                        if (!ReferenceEquals(fv, nfv)) f.SetValue(copy, nfv);
                    }
                return copy;
            }
            return v;
        }

        // ------------------------------------------------------------------ invoke

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { mb = mb, method = method, due = now + Math.Max(0f, time), rate = rate, seq = ++invokeSerial });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.mb, mb) && (method == null || e.method == method)) e.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (!e.cancelled && ReferenceEquals(e.mb, mb) && !mb.destroyed && (method == null || e.method == method)) return true;
            return false;
        }

        /// <summary>Due invokes fire in time order; they fire on inactive objects and disabled behaviours, never on destroyed ones.</summary>
        static void RunInvokes()
        {
            if (invokes.Count == 0) return;
            List<InvokeEntry> due = invokes.Where(e => !e.cancelled && e.due <= now + Eps).ToList();
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (InvokeEntry e in due)
            {
                if (e.cancelled) continue;
                if (e.mb.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.due += e.rate; else e.cancelled = true;
                MethodInfo m = FindMessage(e.mb.GetType(), e.method, false);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Invoke(e.mb, m, null);
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ------------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (mb.go != null && Live(mb.go) && !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, root = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Game(() => Advance(c));
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, mb) && !c.done && which(c)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); c.done = true; return; }
                if (c.done) return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { c.stack.Push((IEnumerator)y); continue; }
                c.waitOn = null;
                c.readyFrame = frame + 1;
                if (y is WaitForSeconds) { c.kind = 1; c.readyTime = now + ((WaitForSeconds)y).seconds; }
                else if (y is WaitForEndOfFrame) { c.kind = 2; c.readyFrame = inStep && !endOfFramePhase ? frame : frame + 1; }
                else if (y is Coroutine || y is AsyncOperation || y is CustomYieldInstruction) { c.kind = 3; c.waitOn = y; }
                else c.kind = 0;
                return;
            }
        }

        static bool WaitOver(Coroutine c)
        {
            var other = c.waitOn as Coroutine;
            if (other != null) return other.done;
            var op = c.waitOn as AsyncOperation;
            if (op != null) return op.isDone;
            var custom = c.waitOn as CustomYieldInstruction;
            return custom == null || !custom.keepWaiting;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            if (coroutines.Count == 0) return;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                MonoBehaviour mb = c.owner;
                if (mb.destroyed || (mb.go != null && Live(mb.go) && !mb.go.activeInHierarchy)) { c.done = true; continue; }
                if (c.readyFrame > frame) continue;
                if (endOfFrame != (c.kind == 2)) continue;
                if (c.kind == 1 && now < c.readyTime - Eps) continue;
                if (c.kind == 3 && !WaitOver(c)) continue;
                Advance(c);
            }
            coroutines.RemoveAll(x => x.done);
        }

        // ------------------------------------------------------------------ frame phases

        static void RunPosted()
        {
            int n = posted.Count;
            for (int i = 0; i < n; i++)
            {
                Action a;
                if (!posted.TryDequeue(out a)) break;
                SafeCall(a);
            }
            scheduler.RunQueued();
        }

        static bool Runnable(MonoBehaviour mb) { return !mb.destroyed && mb.on && mb.awoken && Live(mb.go) && mb.go.activeInHierarchy; }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !Runnable(mb)) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started || !Runnable(mb)) continue;
                MethodInfo m = FindMessage(mb.GetType(), name, false);
                if (m != null) Invoke(mb, m, null);
            }
        }

        static bool Listens(GameObject g, string name)
        {
            foreach (Component c in g.comps)
                if (c is MonoBehaviour && FindMessage(c.GetType(), name, true) != null) return true;
            return false;
        }

        static void SendTo(GameObject g, string name, object arg)
        {
            if (g.destroyed) return;
            foreach (Component c in g.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) CallMessage(mb, name, arg, true);
            }
        }

        static List<Collider2D> ActiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (Collider2D c in colliders)
                if (!c.destroyed && c.on && Live(c.go) && c.go.activeInHierarchy) list.Add(c);
            return list;
        }

        /// <summary>Active enabled colliders that begin or stop overlapping get OnTriggerEnter2D / OnTriggerExit2D
        /// (and OnTriggerStay2D while they overlap), sent to the behaviours of both objects.</summary>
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
                    GameObject g = cols[i].go;
                    listen[i] = Listens(g, "OnTriggerEnter2D") || Listens(g, "OnTriggerExit2D") || Listens(g, "OnTriggerStay2D");
                    bounds[i] = cols[i].bounds;
                }
                for (int i = 0; i < cols.Count; i++)
                    for (int j = i + 1; j < cols.Count; j++)
                    {
                        if (!listen[i] && !listen[j]) continue;
                        if (ReferenceEquals(cols[i].go, cols[j].go)) continue;
                        Vector3 a0 = bounds[i].min, a1 = bounds[i].max, b0 = bounds[j].min, b1 = bounds[j].max;
                        if (a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y)
                        {
                            Collider2D p = cols[i].id < cols[j].id ? cols[i] : cols[j], q = ReferenceEquals(p, cols[i]) ? cols[j] : cols[i];
                            current[((long)p.id << 32) | (uint)q.id] = new KeyValuePair<Collider2D, Collider2D>(p, q);
                        }
                    }
            }
            var entered = current.Where(kv => !touching.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
            var stayed = current.Where(kv => touching.ContainsKey(kv.Key)).Select(kv => kv.Value).ToList();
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
            foreach (var p in stayed)
            {
                if (Listens(p.Key.go, "OnTriggerStay2D")) SendTo(p.Key.go, "OnTriggerStay2D", p.Value);
                if (Listens(p.Value.go, "OnTriggerStay2D")) SendTo(p.Value.go, "OnTriggerStay2D", p.Key);
            }
        }

        internal static IEnumerable<Collider2D> CollidersAt(Vector2 point, int layerMask)
        {
            return ActiveColliders()
                .Where(c => c.go.layer != 2 && ((1 << c.go.layer) & layerMask) != 0 && c.OverlapPoint(point))
                .OrderBy(c => c.transform.position.z).ThenByDescending(c => c.id);
        }

        internal static Collider2D TopCollider(Vector2 point, int layerMask) { return CollidersAt(point, layerMask).FirstOrDefault(); }

        static void SendMouse(GameObject g, string name)
        {
            if (g.destroyed) return;
            foreach (Component c in g.comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) CallMessage(mb, name, null, false);
            }
        }

        /// <summary>OnMouseDown to the topmost collider under a press, OnMouseDrag each later frame while held,
        /// OnMouseUp (and OnMouseUpAsButton when released over it) on release.</summary>
        static void RunPointer()
        {
            Vector2 world = ToWorld(Input.mouse);
            if (Input.downFrame)
            {
                pressedCollider = TopCollider(world, -1);
                if (pressedCollider != null) SendMouse(pressedCollider.go, "OnMouseDown");
            }
            else if (Input.held && Object.Alive(pressedCollider))
                SendMouse(pressedCollider.go, "OnMouseDrag");
            if (Input.upFrame)
            {
                if (Object.Alive(pressedCollider))
                {
                    Collider2D pressed = pressedCollider;
                    SendMouse(pressed.go, "OnMouseUp");
                    if (ReferenceEquals(TopCollider(world, -1), pressed)) SendMouse(pressed.go, "OnMouseUpAsButton");
                }
                pressedCollider = null;
            }
        }

        // ------------------------------------------------------------------ cameras

        internal static IEnumerable<Camera> LiveCameras()
        {
            return cameras.Where(c => !c.destroyed && c.on && Live(c.go) && c.go.activeInHierarchy);
        }

        static Camera FindMainCamera(bool liveOnly)
        {
            IEnumerable<Camera> list = liveOnly ? LiveCameras() : cameras.Where(c => !c.destroyed && !IsAsset(c.go));
            return list.FirstOrDefault(c => c.go.tag == "MainCamera") ?? list.FirstOrDefault();
        }

        internal static Camera MainCamera() { return FindMainCamera(true); }

        internal static Vector3 ScreenToWorld(Vector3 camPos, float size, float aspect, Vector3 p)
        {
            return new Vector3(camPos.x + (p.x / Screen.width * 2f - 1f) * size * aspect, camPos.y + (p.y / Screen.height * 2f - 1f) * size, camPos.z + p.z);
        }

        internal static Vector3 WorldToScreen(Vector3 camPos, float size, float aspect, Vector3 p)
        {
            return new Vector3(((p.x - camPos.x) / (size * aspect) + 1f) * 0.5f * Screen.width, ((p.y - camPos.y) / size + 1f) * 0.5f * Screen.height, p.z - camPos.z);
        }

        /// <summary>Screen point of a world point through Camera.main (a size-5 camera at the origin when there is none).</summary>
        static Vector3 ToScreen(Vector2 world)
        {
            Camera c = MainCamera();
            Vector3 p = c != null ? c.WorldToScreenPoint(world) : WorldToScreen(new Vector3(0f, 0f, -10f), 5f, (float)Screen.width / Screen.height, world);
            return new Vector3(p.x, p.y, 0f);
        }

        static Vector2 ToWorld(Vector3 screen)
        {
            Camera c = MainCamera();
            return c != null ? (Vector2)c.ScreenToWorldPoint(screen) : (Vector2)ScreenToWorld(new Vector3(0f, 0f, -10f), 5f, (float)Screen.width / Screen.height, screen);
        }
    }
}
