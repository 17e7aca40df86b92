// Stand-in for UnityEngine.Debug (Unity engine): the log goes to standard output.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message ?? "Null");
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogWarning(object message)
        {
            // Warnings and errors are marked only by a text prefix on the same output stream,
            // while Unity records them as separate log types.
            Console.Out.WriteLine("[Warning] " + (message ?? "Null"));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + (message ?? "Null"));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(CultureInfo.InvariantCulture, format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.Out.WriteLine("[Exception] " + exception);
        }
    }
}
