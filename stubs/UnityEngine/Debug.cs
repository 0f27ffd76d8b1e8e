// Stand-in for Unity's Debug and its logger: messages go to the host's log (standard output unless a listener is set).
using System;

namespace UnityEngine
{
    public interface ILogHandler
    {
    }

    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        /// <summary>Where the log goes; the host and the tests may replace it.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogError(object message) => Write("Error: " + message);

        /// <summary>Exceptions are printed even with the log off, so a failure is never hidden.</summary>
        public static void LogException(Exception exception) => Output("Exception: " + exception);

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        private static void Write(string text)
        {
            if (unityLogger.logEnabled)
            {
                Output(text);
            }
        }
    }
}
