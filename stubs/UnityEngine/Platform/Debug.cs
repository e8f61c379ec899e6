// Stand-in for UnityEngine.Debug (Unity engine): log lines go to the console (warnings and errors with a prefix)
// unless the stand-in's own `writeToConsole` is false, and to its `logged` event, which tests can watch; drawing
// calls do nothing.
using System;

namespace UnityEngine
{
    public static partial class Debug
    {
        public static event Action<LogType, string> logged;
        public static bool writeToConsole = true;

        /// <summary>
        /// Always true here; Unity gives false in a non-development player build.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }

        static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            if (writeToConsole)
            {
                switch (type)
                {
                    case LogType.Log: Console.WriteLine(text); break;
                    case LogType.Warning: Console.WriteLine("[Warning] " + text); break;
                    default: Console.WriteLine("[" + type + "] " + text); break;
                }
            }
            logged?.Invoke(type, text);
        }
    }
}
