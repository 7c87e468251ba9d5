// Stand-in for Unity's UnityEngine.GUIStyle: how a GUI element looks; keeps what is set.
namespace UnityEngine
{
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal = other.normal;
            active = other.active;
            fixedWidth = other.fixedWidth;
            alignment = other.alignment;
            imagePosition = other.imagePosition;
        }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public float fixedWidth { get; set; }
        public TextAnchor alignment { get; set; }
        public ImagePosition imagePosition { get; set; }

        public static GUIStyle none
        {
            get { return new GUIStyle(); }
        }

        /// <summary>A style named by a string ("box", "button"); all look alike here.</summary>
        public static implicit operator GUIStyle(string name)
        {
            return new GUIStyle();
        }
    }
}
