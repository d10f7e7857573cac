// Stands in for UnityEngine.Input (a key is down only through the frame StandIn.KeyDown runs), KeyCode and GUILayout (no-ops).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class GUILayout
    {
        public static void Label(string text, params object[] options) { }
    }
}
