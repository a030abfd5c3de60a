// Stand-in for UnityEngine.Debug (Unity engine): log lines to standard output; the host keeps
// the exceptions logged so a test can see that a frame went wrong.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        internal static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Exceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }

        /// <summary>
        /// Draws nothing and ignores every argument, unlike Unity, which draws the line in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }
}
