// Stand-in for the engine's assets and their loading: Material, Shader, Gradient, textures, sprites, audio clips, text, Resources, WWW, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, where Shader.Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Its shader has every property; unset colours read as clear, except _Color (white).</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { name = shader?.name; }
        public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => properties.TryGetValue(name, out var v) ? (Color)v : name == "_Color" ? Color.white : Color.clear;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.TryGetValue(name, out var v) ? (Texture)v : null;
    }

    [Serializable]
    public struct GradientColorKey
    {
        /// <summary>
        /// Colour and time are dropped in this stub, unlike Unity, whose key keeps them as its
        /// fields; the alpha key below does the same with alpha and time.
        /// </summary>
        public GradientColorKey(Color color, float time) { }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public GradientAlphaKey(float alpha, float time) { }
    }

    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// The keys are not kept here, unlike Unity, where the gradient evaluates its colours from
        /// them.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Width and height come from the PNG header (big-endian at bytes 16 and 20).
        internal static Texture2D FromPng(string name, byte[] b) => b.Length < 24 ? null
            : new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) { name = name };
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Rect, pivot and pixelsPerUnit are ignored here, unlike Unity, which builds the sprite
        /// from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { name = texture?.name };
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // The length is read from a WAV header (data size / byte rate); 0 when not known.
        internal static AudioClip FromBytes(string name, byte[] b)
        {
            var clip = new AudioClip { name = name };
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return clip;
            var byteRate = 0;
            for (var i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
            {
                var id = Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt " && i + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data" && byteRate > 0) { clip.length = (float)BitConverter.ToInt32(b, i + 4) / byteRate; break; }
            }
            return clip;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        internal TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    /// <summary>Loads files under the output's Resources folder; the path has no extension.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f)
                .Select(f => FromFile(f)).FirstOrDefault(type.IsInstanceOfType);
        }

        static Object FromFile(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".meta": return null;
                case ".png": return Texture2D.FromPng(name, File.ReadAllBytes(file));
                case ".wav": case ".ogg": case ".mp3": return AudioClip.FromBytes(name, File.ReadAllBytes(file));
                default: return new TextAsset(name, File.ReadAllBytes(file));
            }
        }
    }

    /// <summary>
    /// Reads at once: file://PATH, jar:file://A!/B (the file A/B), http(s)://host/path from the folder WWW_ROOT
    /// (env; default the output's www folder) / host / path.
    /// </summary>
    public class WWW
    {
        readonly string path;

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    var parts = url.Substring(11).Split("!/", 2);
                    path = Path.Combine(parts[0], parts[1]);
                }
                else if (url.StartsWith("file://")) path = url.Substring(7);
                else
                {
                    var uri = new Uri(url);
                    var root = Environment.GetEnvironmentVariable("WWW_ROOT") ?? Path.Combine(AppContext.BaseDirectory, "www");
                    path = Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                }
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public string error { get; }
        public byte[] bytes { get; }

        public AudioClip GetAudioClip() => AudioClip.FromBytes(Path.GetFileNameWithoutExtension(path ?? ""), bytes);
    }

    /// <summary>JSON of public fields only (properties are ignored); missing fields keep their defaults.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Private fields marked SerializeField, which Unity's JsonUtility also reads and
            /// writes, stay at their defaults here.
            /// </summary>
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
                => type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => !f.IsDefined(typeof(NonSerializedAttribute)))
                    .Select(f => { var p = CreateProperty(f, memberSerialization); p.Readable = p.Writable = true; return p; }).ToList();
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }
}
