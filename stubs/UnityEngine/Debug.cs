// Stand-in for UnityEngine.Debug: the log goes to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Stand-in only: whether log lines are written to the console.</summary>
        public static bool WriteToConsole { get; set; } = true;

        static void Write(LogType type, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            if (WriteToConsole) Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// In this overload and the other context overloads, the stub ignores the context, unlike
        /// Unity, which links the log entry to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception)
        {
            var trace = exception.StackTrace ?? "";
            var lines = trace.Split('\n');
            var at = (Array.Find(lines, l => l.Contains(" in /")) ?? lines[0]).Trim();
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + (at.Length > 0 ? " (" + at + ")" : ""), trace);
        }
        /// <summary>
        /// These bodies are empty in this stub, unlike Unity, which draws the lines in the Scene
        /// view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
