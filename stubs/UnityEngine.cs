// Stand-in for the Unity engine (UnityEngine): value types and maths, Random, Time, Input, Screen, Application,
// Handheld, Debug, PlayerPrefs, JsonUtility, Resources, attributes and yield instructions. Headless, deterministic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unity value types and engine services run headless: the vector, colour and maths types are
    /// plain arithmetic, while time, pointer input, data paths, logging and quitting read or set
    /// state held on Engine, so frames are driven from outside instead of by a player loop.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => Vector3.Lerp(a, b, t);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            if (m <= maxDistanceDelta || m == 0f) return target;
            return current + d / m * maxDistanceDelta;
        }
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // Approximate, as in Unity; Equals is exact.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
    }

    [Serializable]
    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
    }

    [Serializable]
    public struct Rect
    {
        /// <summary>
        /// The arguments are ignored and nothing is stored, unlike Unity's Rect, which keeps
        /// position and size.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Bounds
    {
        Vector3 c, e;
        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }
        public Vector3 size => e * 2f;
        public Vector3 min => c - e;
        public Vector3 max => c + e;
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int v) => Math.Abs(v);
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    // Seeded with 0 by Engine.Reset; the player seeds it from the clock at launch.
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) { rng = new System.Random(seed); }
        // Max exclusive.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return rng.Next(min, max);
            return max + 1 + rng.Next(min - max);
        }
        // Both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * (rng.Next(0, 16777217) / 16777216f);
        public static int RandomRange(int min, int max) => Range(min, max);
        public static float RandomRange(float min, float max) => Range(min, max);
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.now;
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    // Set by Engine.PointerDown/Move/Up and Scroll for the next frame.
    public static class Input
    {
        internal static Vector3 mouse, lastFrameMouse;
        internal static bool held, pendDown, pendUp, downFrame, upFrame;
        internal static float pendScroll, scroll;
        static Vector2 delta;

        internal static void BeginFrame()
        {
            downFrame = pendDown; upFrame = pendUp; pendDown = pendUp = false;
            scroll = pendScroll; pendScroll = 0f;
            delta = downFrame ? default(Vector2) : (Vector2)(mouse - lastFrameMouse);
            lastFrameMouse = mouse;
        }

        internal static void Reset()
        {
            mouse = lastFrameMouse = Vector3.zero; delta = default(Vector2);
            held = pendDown = pendUp = downFrame = upFrame = false; pendScroll = scroll = 0f;
        }

        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 can ever report true here, whereas Unity also tracks the right and middle
        /// mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downFrame;
        /// <summary>
        /// The held pointer, and the frame it is released, count as one touch; Unity does not
        /// report mouse input as touches.
        /// </summary>
        public static int touchCount => held || upFrame ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = mouse, deltaPosition = delta };
        }
        /// <summary>
        /// Any other axis name gives 0 in this stub, unlike Unity, which throws for an axis that is
        /// not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed here, whereas Unity reports the real window or display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, Korean = 23 }

    public static class Application
    {
        // Env GARDEN_PLATFORM (e.g. OSXPlayer), else WindowsPlayer; read again by Engine.Reset.
        public static RuntimePlatform platform { get; set; } = EnvPlatform();
        internal static RuntimePlatform EnvPlatform() => (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Environment.GetEnvironmentVariable("GARDEN_PLATFORM") ?? "WindowsPlayer");
        /// <summary>
        /// This is always English here, unlike Unity, which reports the device language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string persistentDataPath => Engine.DataPath;
        /// <summary>
        /// This only sets a flag on Engine, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Handheld
    {
        /// <summary>
        /// This does nothing, unlike Unity, which vibrates the device on handhelds.
        /// </summary>
        public static void Vibrate() { }
    }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            TextWriter w = Engine.LogWriter;
            // With no Engine.LogWriter set, messages are dropped, while Unity always sends them to
            // its log.
            if (w != null) w.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        internal static void LogException(Exception e) { Write("Error: ", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // Kept in Engine.DataPath/playerprefs.json.
    public static class PlayerPrefs
    {
        static JObject data;
        static string dataFile;

        static JObject Data
        {
            get
            {
                Engine.MainThreadOnly("PlayerPrefs");
                string path = Path.Combine(Engine.DataPath, "playerprefs.json");
                if (data == null || dataFile != path)
                {
                    dataFile = path;
                    data = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return data;
            }
        }

        internal static void ResetCache() { data = null; }
        static void Save() { File.WriteAllText(dataFile, data.ToString(Formatting.Indented)); }

        /// <summary>
        /// The file is rewritten on every call, whereas Unity writes preferences to disk on
        /// PlayerPrefs.Save or on quit.
        /// </summary>
        public static void SetInt(string key, int value) { Data[key] = value; Save(); }
        public static int GetInt(string key) => Data[key]?.Type == JTokenType.Integer ? (int)(long)data[key] : 0;
        public static bool HasKey(string key) => Data[key] != null;
        public static void DeleteAll() { Data.RemoveAll(); Save(); }
    }

    // Newtonsoft.Json over the public fields Unity's serializer sees; a class without a parameterless constructor is made uninitialised.
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, Settings);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? (T)(object)null : (T)JsonConvert.DeserializeObject(json, typeof(T), Settings);

        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && UnitySerializes(f.FieldType))
                            list.Add(f);
                return list;
            }

            static bool UnitySerializes(Type t)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && UnitySerializes(t.GetElementType());
                if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && UnitySerializes(t.GetGenericArguments()[0]);
                return t != typeof(object) && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                Type t = ((FieldInfo)member).FieldType;
                if (t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    p.ValueProvider = new EmptyForNull(p.ValueProvider, t);
                return p;
            }

            // Null strings, arrays and lists are written as "" and [].
            sealed class EmptyForNull : IValueProvider
            {
                readonly IValueProvider inner;
                readonly Type type;
                public EmptyForNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
                public void SetValue(object target, object value) { inner.SetValue(target, value); }
                public object GetValue(object target) => inner.GetValue(target) ??
                    (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract &&
                    objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }
    }

    // Reads <Engine.ResourcesPath>/<path>.json.
    public static class Resources
    {
        /// <summary>
        /// Only a file with a .json extension is found, and always as a TextAsset, unlike Unity,
        /// which loads assets of any type from Resources folders.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Engine.ResourcesPath, path + ".json");
            if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// There are no keys and no Evaluate here, unlike Unity's AnimationCurve.
    /// </summary>
    [Serializable]
    public class AnimationCurve { }
}
