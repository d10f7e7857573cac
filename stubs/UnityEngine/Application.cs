// Stands in for UnityEngine.Application, PlayerPrefs (a JSON file under the data folder), SystemInfo and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback logCallback;
        static int mainThread;
        static bool inLogCallback;
        internal static string _persistentDataPath = "";
        internal static string _streamingAssetsPath = "";
        static string _loadedLevelName = "";

        public static string loadedLevelName { get { return _loadedLevelName; } }
        public static string persistentDataPath { get { return _persistentDataPath; } }
        public static string streamingAssetsPath { get { return _streamingAssetsPath; } }
        public static bool isPlaying { get { return true; } }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            // As in the engine, the callback hears the main thread's logs, and not the ones it raises itself.
            LogCallback cb = logCallback;
            if (cb == null || inLogCallback || Environment.CurrentManagedThreadId != mainThread) return;
            inLogCallback = true;
            try { cb(condition, stack, type); }
            finally { inLogCallback = false; }
        }

        /// <summary>Destroys every root not kept with DontDestroyOnLoad, then loads assets/scenes/&lt;name&gt;.json's views as live roots.</summary>
        public static void LoadLevel(string name)
        {
            _loadedLevelName = name;
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) Engine.DestroyNow(go);
            AssetLoader.LoadScene(name);
        }

        internal static void Reset(string dataFolder, string assetsRoot)
        {
            _loadedLevelName = "";
            logCallback = null;
            mainThread = Environment.CurrentManagedThreadId;
            _persistentDataPath = Environment.GetEnvironmentVariable("GAME_SAVE_PATH") is string s && s.Length > 0 ? s : dataFolder;
            _streamingAssetsPath = Environment.GetEnvironmentVariable("GAME_STREAMING_PATH") is string p && p.Length > 0 ? p : Path.Combine(assetsRoot, "streaming");
        }
    }

    /// <summary>Key/value settings, written to &lt;dataFolder&gt;/playerprefs.json on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values = new Dictionary<string, JToken>();
        static string file;

        internal static void Load(string dataFolder)
        {
            values = new Dictionary<string, JToken>();
            file = dataFolder == null ? null : Path.Combine(dataFolder, "playerprefs.json");
            if (file != null && File.Exists(file))
                foreach (var kv in JObject.Parse(File.ReadAllText(file))) values[kv.Key] = kv.Value;
        }

        public static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var o = new JObject();
            foreach (var kv in values) o[kv.Key] = kv.Value;
            File.WriteAllText(file, o.ToString(Formatting.Indented));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Integer ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out JToken v) && v.Type == JTokenType.String ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = new JValue(value); Save(); }
        public static void SetFloat(string key, float value) { values[key] = new JValue((double)value); Save(); }
        public static void SetString(string key, string value) { values[key] = new JValue(value ?? ""); Save(); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID"); return string.IsNullOrEmpty(id) ? "standin-device" : id; }
        }
    }

    public static class Screen
    {
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
    }
}
