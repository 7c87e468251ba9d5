// Stand-in for Unity's UnityEngine.Debug: log lines written to the console (stdout).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>As in Unity, true in the editor (EngineHost.SetPlatform says whether this is one).</summary>
        public static bool isDebugBuild
        {
            get { return Application.isEditor; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        /// <summary>Unity pauses the editor here; with no editor it is only noted.</summary>
        public static void Break()
        {
            Console.WriteLine("Debug.Break");
        }
    }
}
