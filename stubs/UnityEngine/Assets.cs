// Stands in for Unity assets and loading: Texture, AudioClip, Font, Material, Shader, TextAsset (blank placeholders), Resources, AssetBundle, WWW.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture() { width = 64; height = 64; }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
    }

    public class AudioClip : Object
    {
        [SerializeField] internal float m_Length = 1f;
        /// <summary>
        /// Every clip reports 1 second unless m_Length is set, while Unity gives the length of the
        /// loaded audio data.
        /// </summary>
        public float length { get { return m_Length; } }
    }

    public class Font : Object { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // A name not seen before makes and caches a new Shader, so a lookup never fails here,
            // unlike Unity, where Shader.Find gives null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader s)) { s = new Shader { name = name }; shaders[name] = s; }
            return s;
        }
        public int renderQueue { get; set; } = 2000;
    }

    /// <summary>Holds its shader, queue, textures, floats and texture offsets.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [SerializeField] Shader m_Shader = Shader.Find("Diffuse");
        [SerializeField] int m_RenderQueue = -1;

        public Material() { }
        public Material(Material source)
        {
            name = source.name; m_Shader = source.m_Shader; m_RenderQueue = source.m_RenderQueue;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.offsets) offsets[kv.Key] = kv.Value;
            foreach (var kv in source.scales) scales[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (m_Shader != null ? m_Shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
    }

    public class TextAsset : Object { }

    /// <summary>Finished at once (every load in the stand-in is synchronous).</summary>
    public class AsyncOperation : YieldInstruction { }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object _asset;
        public Object asset { get { return _asset; } }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)AssetLoader.ResourceLoad(path, typeof(T)); }
        /// <summary>Editor-only in the engine: "Assets/Resources/X.asset" is loaded as Resources.Load("X").</summary>
        public static T LoadAssetAtPath<T>(string assetPath) where T : Object { return Load<T>(AssetLoader.StripAssetPath(assetPath)); }
        /// <summary>
        /// Nothing is freed and the operation comes back already finished, unlike Unity, which
        /// unloads assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>A bundle named after its file (none where there is no file, as the engine gives); Load gives the view template of that name, else a blank placeholder.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? Named(path) : null; }
        internal static AssetBundle Named(string path) { return new AssetBundle { name = AssetLoader.BundleName(path) }; }
        public Object Load(string name, Type type) { return destroyed ? null : AssetLoader.BundleLoad(name, type); }
        public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest { _asset = Load(name, type) }; }
        /// <summary>
        /// The flag is ignored: loaded objects stay alive either way, unlike Unity, where true
        /// destroys them; later Load calls on this bundle give null.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    /// <summary>File paths and file:// URLs only: text is the file's content; a .unity3d URL gives a bundle; http(s) fails with "no network".</summary>
    public class WWW : YieldInstruction
    {
        readonly string _url;
        string _text = "";
        string _error;
        AssetBundle _bundle;

        public WWW(string url)
        {
            _url = url ?? "";
            string lower = _url.ToLowerInvariant();
            if (lower.StartsWith("http://") || lower.StartsWith("https://")) { _error = "no network"; return; }
            string path = lower.StartsWith("file://") ? _url.Substring(7) : _url;
            if (lower.Contains(".unity3d")) { _bundle = AssetBundle.Named(path); return; }
            if (File.Exists(path)) _text = File.ReadAllText(path);
            else _error = "Couldn't open file " + path;
        }

        public string text { get { return _text; } }
        public string error { get { return _error; } }
        public AssetBundle assetBundle { get { return _bundle; } }
    }
}
