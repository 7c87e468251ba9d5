// Stand-in for Unity's UnityEngine.Screen: the window size set by the host; the dpi is unknown (0), as Unity reports
// when it cannot tell.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;

        public static float dpi
        {
            get { return 0f; }
        }
    }
}
