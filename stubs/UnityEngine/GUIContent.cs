// Stand-in for Unity's UnityEngine.GUIContent: the text and image of a GUI element.
namespace UnityEngine
{
    public class GUIContent
    {
        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public string text { get; set; } = "";
        public Texture image { get; set; }
    }
}
