// Stands in for the Unity editor/player's driving of the game: the extra StandIn class the host and tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class StandIn
    {
        /// <summary>The assets/ folder the loaders read.</summary>
        public static string AssetsRoot { get; private set; } = "assets";

        /// <summary>Set by the NGUI stand-in: performs an NGUI click on an object.</summary>
        public static Action<GameObject> ClickHook;

        /// <summary>Resets everything: destroys all objects at once, clears caches, time, level name, networking; reloads PlayerPrefs from dataFolder.</summary>
        public static void Init(string assetsRoot, string dataFolder)
        {
            Engine.Reset();
            AssetLoader.Reset();
            Time.Reset();
            Network.Reset();
            AssetsRoot = Path.GetFullPath(assetsRoot);
            if (dataFolder != null) Directory.CreateDirectory(dataFolder);
            Application.Reset(dataFolder, AssetsRoot);
            PlayerPrefs.Load(dataFolder);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, destroys; time advances 1/30 s.</summary>
        public static void Frame() { Engine.Frame(); }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        /// <summary>A key press: runs one frame through which Input.GetKeyDown(key) answers true.</summary>
        public static void KeyDown(KeyCode key)
        {
            Input.down.Add(key);
            Engine.Frame();
            Input.down.Clear();
        }

        /// <summary>Builds assets/views/&lt;name&gt;.json as a live root object (fields set, then Awake/OnEnable).</summary>
        public static GameObject LoadView(string name) { return AssetLoader.LoadLiveView(name); }

        /// <summary>The first live, active-in-hierarchy object with that name.</summary>
        public static GameObject FindActive(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.live && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>An NGUI click: the NGUI hook when set, else the OnClick message.</summary>
        public static void Click(GameObject go)
        {
            if (go == null) return;
            if (ClickHook != null) ClickHook(go);
            else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Every live (scene) GameObject, in creation order.</summary>
        public static IList<GameObject> AllLive()
        {
            return Engine.objects.Where(g => !g.destroyed && g.live).ToList();
        }
    }
}
