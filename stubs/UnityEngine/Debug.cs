// Stands in for UnityEngine.Debug: one line to stdout per message ([log] / [warn] / [error]); GAME_QUIET=1 silences Log.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static bool Quiet { get { return Environment.GetEnvironmentVariable("GAME_QUIET") == "1"; } }
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        internal static void Write(LogType type, string text, string stack)
        {
            string prefix = type == LogType.Log ? "[log] " : type == LogType.Warning ? "[warn] " : "[error] ";
            if (!(type == LogType.Log && Quiet)) Console.WriteLine(prefix + text);
            Application.RaiseLog(text, stack ?? "", type);
        }

        public static void Log(object message) { Write(LogType.Log, Text(message), null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void Break() { }
        public static bool isDebugBuild { get { return true; } }
    }
}
