// Stand-in for Unity's UnityEngine.GUI: immediate-mode drawing; nothing is drawn, the colours are kept.
namespace UnityEngine
{
    /// <summary>
    /// Box, Label and DrawTexture draw nothing, unlike Unity's; the colours and skin only keep
    /// their values.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
        }

        public static void Label(Rect position, GUIContent content, GUIStyle style)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
