// Stand-in for Unity's UnityEngine.Time: the clock, advanced by EngineHost.RunFrame one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds of the current frame (fixedDeltaTime while FixedUpdate runs).</summary>
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        /// <summary>Advanced by the frames too, so runs repeat exactly.</summary>
        public static float realtimeSinceStartup { get; internal set; }
        internal static int frameCount;
    }
}
