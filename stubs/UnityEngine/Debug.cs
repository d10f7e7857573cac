// Stands in for UnityEngine.Debug: one line to stdout per message ([log] / [warn] / [error]); GAME_QUIET=1 silences Log.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert = 1, which this stub leaves out.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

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
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), null); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), null); }
    }
}
