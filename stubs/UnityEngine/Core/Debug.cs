// Stand-in for Unity's engine: Debug and Application (log to standard error, quit).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Messages go to standard error tagged with their type; the context object is taken but never
    /// used, where Unity's editor uses it to point at the object.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class Logger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            if (!unityLogger.logEnabled)
                return;
            bool shown = type == LogType.Exception || type <= unityLogger.filterLogType;
            if (shown)
                Console.Error.WriteLine("[" + type + "] " + text);
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), context); }
    }

    public static class Application
    {
        public static event Action quitting;

        // The start program stops the player when it hears quitting.
        public static void Quit()
        {
            if (quitting != null)
                quitting();
        }
    }
}
