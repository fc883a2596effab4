// Stand-in for the Unity engine: Debug (messages to the console; errors to standard error).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        /// <summary>
        /// Unity adds no such prefix; it logs the message unchanged as a warning entry.
        /// </summary>
        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + (message ?? "Null"));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + (message ?? "Null"));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}
