// Stand-in for UnityEngine's Debug: one line each on standard output, behind the simulated time.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string text = string.Format(CultureInfo.InvariantCulture, "[{0:F2}] {1}{2}", Time.unscaledTime, kind, message);
            Console.Out.WriteLine(text.Replace('\n', ' ').Replace('\r', ' '));
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }
    }
}
