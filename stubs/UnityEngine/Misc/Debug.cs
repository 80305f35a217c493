// Stand-in for the Unity engine: Debug (the log goes to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            // Unlike Unity, errors and exceptions are also recorded in EngineLoop.s_listErrors,
            // even when log output is switched off.
            EngineLoop.s_listErrors.Add(Convert.ToString(message));
            Write("Error: ", message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            EngineLoop.s_listErrors.Add(exception.ToString());
            Write("Exception: ", exception);
        }

        private static void Write(string strLevel, object message)
        {
            if (EngineLoop.LogEnabled)
            {
                Console.Error.WriteLine(strLevel + (message == null ? "Null" : message.ToString()));
            }
        }
    }
}
