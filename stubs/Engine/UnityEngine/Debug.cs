// Stand-in for Unity's UnityEngine.Debug and LogType (engine host, not rebuilt): logs go to a list, and to stderr when CATION_LOG is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static readonly List<string> Messages = new List<string>();
        public static int MaxMessages = 2000;
        static readonly bool toConsole = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CATION_LOG"));

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Messages)
            {
                if (Messages.Count >= MaxMessages) Messages.RemoveAt(0);
                Messages.Add(type + ": " + text);
            }
            if (toConsole) Console.Error.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the message to that object in
        /// the Editor console.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    }
}
