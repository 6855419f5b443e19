// Stand-in for the Unity engine's assets, drawing and sound (UnityEngine): TextAsset, Sprite, Texture2D, Material,
// renderers, Animator, ParticleSystem, AudioSource/AudioClip, Canvas, CanvasGroup and Social. Nothing is drawn or
// heard; the components only keep their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public override string ToString() => content;
    }

    public class Texture : Object
    {
        public int width { get; set; } = 100;
        public int height { get; set; } = 100;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// ReadPixels and Apply have empty bodies in this stub, so the texture never gets pixels.
        /// In Unity, ReadPixels copies screen pixels into the texture and Apply uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        // A real PNG of the texture's size (black).
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width), h = Math.Max(1, height);
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest)) z.Write(new byte[(w * 3 + 1) * h], 0, (w * 3 + 1) * h);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(w).CopyTo(ihdr, 0);
            BigEndian(h).CopyTo(ihdr, 4);
            ihdr[8] = 8; ihdr[9] = 2;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(MemoryStream s, string type, byte[] data)
        {
            var body = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(data.Length), 0, 4);
            s.Write(body, 0, body.Length);
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        /// <summary>
        /// Gives a blank 100x100 texture named after the sprite, made on first use. In Unity, this
        /// returns the texture the sprite was cut from.
        /// </summary>
        public Texture2D texture { get { if ((object)tex == null) tex = new Texture2D(100, 100) { name = name }; return tex; } }
    }

    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        internal Material(Material source)
        {
            name = source.name;
            textures = new Dictionary<string, Texture>(source.textures);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => colors.TryGetValue("_Color", out Color c) ? c : Color.white; set => colors["_Color"] = value; }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out Texture t) ? t : null;
    }

    // One material of its own by default.
    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled { get; set; } = true;
        public Material[] materials
        {
            get { if (mats == null) mats = new[] { new Material { name = name + " (Instance)" } }; return mats; }
        }
        public Material material { get => materials[0]; }
        /// <summary>
        /// The size here is only the transform's absolute world scale. In Unity, bounds enclose the
        /// drawn mesh or sprite in world space.
        /// </summary>
        public Bounds bounds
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

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    // It stays in its "Default" state: nothing reads its parameters and triggers.
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo("Default");
    }

    public class ParticleSystem : Component
    {
        public void Stop() { }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// The clip length is a settable value that defaults to 120 seconds. In Unity, it is
        /// read-only and comes from the clip's audio data.
        /// </summary>
        public float length { get; set; } = 120f;
    }

    // isPlaying stays true for the clip's length of game time after Play, not while paused.
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        double startedAt, offset;
        public int PlayCount;

        public AudioClip clip { get; set; }

        double Elapsed() => offset + (paused ? 0 : Engine.now - startedAt);

        public bool isPlaying => playing && !paused && Alive(clip) && Elapsed() < clip.length;
        public void Play() { PlayCount++; if (!Alive(clip)) return; playing = true; paused = false; offset = 0; startedAt = Engine.now; }
        public void Pause() { if (!playing || paused) return; offset = Elapsed(); paused = true; }
        public void UnPause() { if (!paused) return; paused = false; startedAt = Engine.now; }
        public void Stop() { playing = false; paused = false; offset = 0; }

        internal override void OnBecameActive() { if (on && Alive(clip) && !playing) Play(); }
    }

    // Its RectTransform gets the screen's size when the canvas is added.
    public class Canvas : Behaviour
    {
        internal override void OnAdded()
        {
            var rt = (RectTransform)transform;
            Vector2 s = rt.sizeDelta;
            if (s.x * s.x + s.y * s.y < 9.99999944E-11f) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public static class Social
    {
        public static readonly List<KeyValuePair<string, double>> ProgressReports = new List<KeyValuePair<string, double>>();

        /// <summary>
        /// Only records the report and answers true on the next loop. In Unity, the report goes to
        /// the platform's social service, which can answer false.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ProgressReports.Add(new KeyValuePair<string, double>(achievementID, progress));
            if (callback != null) Engine.Post(() => callback(true));
        }
    }
}
