// Stands in for UnityEngine.Debug: messages go to standard error (standard output stays the
// player's screen); errors and exceptions are also kept in StandIn.Errors.
using System;

namespace UnityEngine
{
    public partial class Debug
    {
        public static void Log(object message) { Write("Log", message, false); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message, false); }
        public static void LogError(object message) { Write("Error", message, true); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception", exception, true); }

        static void Write(string kind, object message, bool error)
        {
            string text = kind + ": " + (message == null ? "Null" : message.ToString());
            if (error)
                lock (StandIn.Errors) StandIn.Errors.Add(text);
            Console.Error.WriteLine(text);
        }
    }
}
