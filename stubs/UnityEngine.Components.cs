// Stand-in for the Unity engine's assets, drawing and sound (UnityEngine): TextAsset, Sprite, Texture2D, Material,
// Renderer/SpriteRenderer/MeshRenderer, Animator, ParticleSystem, AudioSource/AudioClip, Canvas, CanvasGroup,
// ScreenCapture and Social. A plain stand-in: nothing is drawn or heard, the components only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    // ------------------------------------------------------------------ assets

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>How many times ReadPixels and Apply were called (the screenshot path).</summary>
        public int ReadPixelsCount, ApplyCount;

        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { format = textureFormat; }

        public void ReadPixels(Rect source, int destX, int destY) { ReadPixelsCount++; }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixelsCount++; }
        public void Apply() { ApplyCount++; }
        public void Apply(bool updateMipmaps) { ApplyCount++; }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { ApplyCount++; }
        public bool Resize(int w, int h) { width = w; height = h; return true; }
        public Color GetPixel(int x, int y) { return Color.black; }
        public void SetPixel(int x, int y, Color color) { }
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        /// <summary>A real PNG of the texture's size (black).</summary>
        public byte[] EncodeToPNG() { return Png(Math.Max(1, width), Math.Max(1, height)); }
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }

        static byte[] Png(int w, int h)
        {
            var raw = new byte[(w * 3 + 1) * h];
            byte[] packed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Fastest, true)) z.Write(raw, 0, raw.Length);
                packed = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
                var ihdr = new byte[13];
                Put(ihdr, 0, w); Put(ihdr, 4, h);
                ihdr[8] = 8; ihdr[9] = 2;
                Chunk(png, "IHDR", ihdr);
                Chunk(png, "IDAT", packed);
                Chunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        static void Put(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            Put(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] t = Encoding.ASCII.GetBytes(type);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in t) crc = Crc(crc, b);
            foreach (byte b in data) crc = Crc(crc, b);
            var c = new byte[4];
            Put(c, 0, (int)(crc ^ 0xFFFFFFFF));
            s.Write(c, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    /// <summary>A sprite; its texture is one Texture2D of its own, the same each time it is read.</summary>
    public sealed class Sprite : Object
    {
        Texture2D tex;
        public Sprite() { }
        public Texture2D texture { get { if ((object)tex == null) tex = new Texture2D(100, 100) { name = name }; return tex; } }
        public Rect rect { get; set; } = new Rect(0f, 0f, 100f, 100f);
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; set; } = new Vector2(50f, 50f);
        public float pixelsPerUnit { get; set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { tex = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            textures = new Dictionary<string, Texture>(source.textures);
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }
        internal override void AfterCopy()
        {
            textures = new Dictionary<string, Texture>(textures);
            colors = new Dictionary<string, Color>(colors);
            floats = new Dictionary<string, float>(floats);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetInt(string propertyName, int value) { floats[propertyName] = value; }
        public int GetInt(string propertyName) { return (int)GetFloat(propertyName); }
        public bool HasProperty(string propertyName) { return true; }
    }

    // ------------------------------------------------------------------ renderers

    /// <summary>Bounds: centred on the object, its lossy scale in size. One material of its own by default.</summary>
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool isVisible { get { return enabled && go != null && go.activeInHierarchy; } }
        public Material[] materials
        {
            get { if (mats == null || mats.Length == 0) mats = new[] { new Material { name = name + " (Instance)" } }; return mats; }
            set { mats = value; }
        }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        public Material material { get { return materials[0]; } set { mats = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public virtual Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        internal override void AfterCopy()
        {
            if (mats == null) return;
            var copy = new Material[mats.Length];
            for (int i = 0; i < mats.Length; i++) copy[i] = mats[i] == null ? null : new Material(mats[i]);
            mats = copy;
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteDrawMode drawMode { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component { }

    // ------------------------------------------------------------------ animation

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly float time, clipLength, playSpeed;
        internal AnimatorStateInfo(string state, float normalizedTime, float length, float speed)
        {
            this.state = state ?? ""; time = normalizedTime; clipLength = length; playSpeed = speed;
        }
        public bool IsName(string name) { return state == name || state.EndsWith("." + name, StringComparison.Ordinal) || name.EndsWith("." + state, StringComparison.Ordinal); }
        public bool IsTag(string tag) { return false; }
        public float normalizedTime { get { return time; } }
        public float length { get { return clipLength; } }
        public float speed { get { return playSpeed; } }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return Animator.StringToHash(state); } }
        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + state); } }
        public int nameHash { get { return fullPathHash; } }
    }

    /// <summary>
    /// Keeps the parameters and the last trigger. The state is defaultState when the object becomes active and
    /// whatever Play names; with nextStateOnEnd set, the state moves on to it after stateLength seconds (an
    /// addition for the scene set-up, e.g. nextStateOnEnd = "END" for a one-shot effect).
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        string state;
        double stateStart;

        /// <summary>The last trigger set and every trigger in order.</summary>
        public string LastTrigger { get; private set; }
        public List<string> Triggers { get; private set; } = new List<string>();
        public string defaultState = "Default";
        public string nextStateOnEnd;
        public float stateLength = 1f;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        internal override void AfterCopy()
        {
            bools = new Dictionary<string, bool>(bools);
            ints = new Dictionary<string, int>(ints);
            floats = new Dictionary<string, float>(floats);
            triggers = new HashSet<string>(triggers);
            Triggers = new List<string>(Triggers);
        }

        internal override void OnBecameActive() { if (!keepAnimatorControllerStateOnDisable || state == null) Play(defaultState); }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name ?? "") h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) { triggers.Add(name); LastTrigger = name; Triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        /// <summary>Whether the trigger is set and not yet reset (an addition for checks).</summary>
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool b; return bools.TryGetValue(name, out b) && b; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int i; return ints.TryGetValue(name, out i) ? i : 0; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateStart = Engine.now - normalizedTime * stateLength;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
        public void Rebind() { Play(defaultState); }
        public void Update(float deltaTime) { }

        /// <summary>The state the animator is in (moving on to nextStateOnEnd once stateLength has passed).</summary>
        public string CurrentState { get { Advance(); return state ?? defaultState; } }

        void Advance()
        {
            if (state == null) Play(defaultState);
            if (nextStateOnEnd != null && state != nextStateOnEnd && on && Elapsed() >= stateLength)
            {
                stateStart += stateLength / Math.Max(speed, 1e-6f);
                state = nextStateOnEnd;
            }
        }

        double Elapsed() { return (Engine.now - stateStart) * speed; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo(state, stateLength <= 0f ? 1f : (float)(Elapsed() / stateLength), stateLength, speed);
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo("", 0f, 0f, speed); }
        public bool IsInTransition(int layerIndex) { return false; }
    }

    // ------------------------------------------------------------------ particles

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    /// <summary>Play/Stop state only; with playOnAwake (default) it plays when its object becomes active.</summary>
    public class ParticleSystem : Component
    {
        bool playing, paused;
        bool awakePlay = true, looping = true;
        public int EmittedCount;

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool playOnAwake { get { return ps.awakePlay; } set { ps.awakePlay = value; } }
            public bool loop { get { return ps.looping; } set { ps.looping = value; } }
            public float duration { get { return 5f; } }
            public float simulationSpeed { get { return 1f; } set { } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing; } }
        public bool isEmitting { get { return playing && !paused; } }
        public int particleCount { get { return isPlaying ? 1 : 0; } }
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; paused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; paused = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { if (playing) paused = true; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { EmittedCount += count; }
        public void Simulate(float t) { }

        internal override void OnBecameActive() { if (awakePlay) Play(); }
    }

    // ------------------------------------------------------------------ audio

    /// <summary>A clip of a given length (120 s unless set).</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 120f;
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public int samples { get { return (int)(length * frequency); } }
        public bool LoadAudioData() { return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>isPlaying stays true for the clip's length of game time after Play (always while looping), not while paused.</summary>
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        double startedAt, offset;
        /// <summary>Clips passed to PlayOneShot, in order.</summary>
        public List<AudioClip> OneShots { get; private set; } = new List<AudioClip>();
        /// <summary>How many times Play was called (with or without a clip).</summary>
        public int PlayCount;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        internal override void AfterCopy() { OneShots = new List<AudioClip>(OneShots); }

        double Elapsed() { return offset + (paused ? 0 : Engine.now - startedAt); }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || !Alive(clip)) return false;
                return loop || Elapsed() < clip.length;
            }
        }
        public float time
        {
            get { if (!playing || !Alive(clip)) return 0f; double e = Elapsed(); return (float)(loop && clip.length > 0f ? e % clip.length : Math.Min(e, clip.length)); }
            set { offset = value; startedAt = Engine.now; }
        }
        public void Play() { PlayCount++; if (!Alive(clip)) return; playing = true; paused = false; offset = 0; startedAt = Engine.now; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { OneShots.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) { OneShots.Add(c); }
        public void Pause() { if (!playing || paused) return; offset = Elapsed(); paused = true; }
        public void UnPause() { if (!paused) return; paused = false; startedAt = Engine.now; }
        public void Stop() { playing = false; paused = false; offset = 0; }

        internal override void OnBecameActive() { if (playOnAwake && on && Alive(clip) && !playing) Play(); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // ------------------------------------------------------------------ canvas

    /// <summary>A canvas's RectTransform gets the screen's size when the canvas is added.</summary>
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public Camera worldCamera { get; set; }
        public Canvas rootCanvas { get { return this; } }
        public bool isRootCanvas { get { return true; } }
        internal override void OnAdded()
        {
            var rt = transform as RectTransform;
            if (rt != null && rt.sizeDelta == Vector2.zero) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public class CanvasRenderer : Component
    {
        public void SetAlpha(float alpha) { }
        public float GetAlpha() { return 1f; }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(Engine.DataPath, filename), CaptureScreenshotAsTexture().EncodeToPNG());
        }
    }

    // ------------------------------------------------------------------ social

    /// <summary>Records what is reported; callbacks answer success on the loop at the next frame.</summary>
    public static class Social
    {
        sealed class StubUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return "local"; } }
            public string id { get { return "local-user"; } }
            public bool underage { get { return false; } }
            public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) Engine.Post(() => callback(true)); }
            public void Authenticate(Action<bool, string> callback) { authenticated = true; if (callback != null) Engine.Post(() => callback(true, null)); }
        }

        static StubUser user = new StubUser();
        /// <summary>Every ReportProgress call: achievement id and progress.</summary>
        public static readonly List<KeyValuePair<string, double>> ProgressReports = new List<KeyValuePair<string, double>>();
        public static readonly List<KeyValuePair<string, long>> ScoreReports = new List<KeyValuePair<string, long>>();
        public static int AchievementsUIShown;

        public static ILocalUser localUser { get { return user; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ProgressReports.Add(new KeyValuePair<string, double>(achievementID, progress));
            if (callback != null) Engine.Post(() => callback(true));
        }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ScoreReports.Add(new KeyValuePair<string, long>(board, score));
            if (callback != null) Engine.Post(() => callback(true));
        }
        public static void ShowAchievementsUI() { AchievementsUIShown++; }
        public static void ShowLeaderboardUI() { }
        internal static void Reset() { ProgressReports.Clear(); ScoreReports.Clear(); AchievementsUIShown = 0; user = new StubUser(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
    }
}
