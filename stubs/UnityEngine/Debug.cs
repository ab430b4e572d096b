// Engine stand-in: Debug logging to the console, raising Application's log events.
using System;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Debug
    {
        private static readonly object s_ConsoleLock = new object();

        public static void Log(object message)
        {
            Write(LogType.Log, ToText(message), CallerStackTrace());
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, ToText(message), CallerStackTrace());
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, ToText(message), CallerStackTrace());
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(CultureInfo.CurrentCulture, format, args), CallerStackTrace());
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(CultureInfo.CurrentCulture, format, args), CallerStackTrace());
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(CultureInfo.CurrentCulture, format, args), CallerStackTrace());
        }

        /// <summary>
        /// As in Unity: the condition is "Type: message" and the stack trace is the exception's.
        /// </summary>
        public static void LogException(Exception exception)
        {
            string condition = exception == null ? "Null" : exception.GetType().Name + ": " + exception.Message;
            string stackTrace = exception == null ? string.Empty : exception.StackTrace ?? string.Empty;
            Write(LogType.Exception, condition, stackTrace);
        }

        // Lines are drawn in the scene view only; nothing is drawn here.
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        private static string ToText(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        // The stack of the code that called Debug, without Debug's own frames.
        private static string CallerStackTrace()
        {
            return new StackTrace(2, false).ToString();
        }

        private static void Write(LogType type, string condition, string stackTrace)
        {
            lock (s_ConsoleLock)
            {
                // Messages go to standard output as "[Type] message", not to Unity's Console
                // window and log file.
                Console.WriteLine("[" + type + "] " + condition);
                if (type == LogType.Exception && stackTrace.Length > 0)
                {
                    Console.WriteLine(stackTrace);
                }
            }

            Application.RaiseLogMessage(condition, stackTrace, type);
        }
    }
}
