// Stand-in for Unity's UnityEngine.GUISkin: the styles GUI uses.
namespace UnityEngine
{
    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; } = new GUIStyle();
        public GUIStyle verticalScrollbarThumb { get; } = new GUIStyle();
    }
}
