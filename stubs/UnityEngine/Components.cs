// Stand-in for the Unity engine: camera, animator, renderers, sound, textures and the immediate GUI.
// Nothing is drawn or heard; each keeps the values the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        [NonSerialized] internal int renders;

        public static Camera main => World.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// This stub always maps the screen with orthographic math and ignores orthographic and
        /// fieldOfView, unlike Unity, which uses a perspective projection when orthographic is
        /// false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var offset = new Vector3((p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
            return transform.position + transform.rotation * offset;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 o = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((o.x / (2 * orthographicSize * aspect) + 0.5f) * Screen.width, (o.y / (2 * orthographicSize) + 0.5f) * Screen.height, o.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);

        public void Render() { renders++; }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal string stateName, stateTag;
        public float length { get; internal set; }
        public bool IsName(string n) => stateName == n;
        public bool IsTag(string t) => stateTag == t;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal AnimatorStateInfo state;
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
        /// <summary>
        /// A trigger stays true here until it is set again, unlike Unity, where a transition that
        /// uses it resets it.
        /// </summary>
        public void SetTrigger(string n) => parameters[n] = true;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void SetInteger(string n, int v) => parameters[n] = v;
        /// <summary>
        /// The layer is ignored, and the state changes only when the host sets it, never from the
        /// parameters, unlike Unity, where each layer runs its own state machine.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => state;
    }

    public class Material : Object { }

    public class Sprite : Object
    {
        public Vector2 size = new Vector2(100, 100);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// There are always exactly two points here, with no positionCount, unlike Unity, where the
        /// count can be changed.
        /// </summary>
        [NonSerialized] internal readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 p) => positions[index] = p;
        public Vector3 GetPosition(int index) => positions[index];
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public bool emitting = true;
        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
        public EmissionModule emission => new EmissionModule { system = this };
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool playOnAwake = true;
        [NonSerialized] internal bool playing;
        /// <summary>
        /// Unlike Unity, where isPlaying turns false once a clip that does not loop has finished,
        /// it stays true here until Stop is called.
        /// </summary>
        public bool isPlaying => playing;
        public void Play() => playing = clip != null;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip c) => playing |= c != null;

        // A new object at the point plays the clip and is removed once it has played.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var g = new GameObject("One shot audio");
            g.transform.position = position;
            var source = g.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(g, clip.length);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        readonly byte[] pixels;
        /// <summary>
        /// The format and mipChain are ignored, so every texture keeps three bytes a pixel and
        /// encodes as RGB, unlike Unity, where RGBA32 keeps an alpha channel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new byte[width * height * 3];
        }

        // Nothing is rendered, so the pixels read stay blank.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(pixels, y * width * 3, width * 3); }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height);
            ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
