// Stand-in for Unity's UnityEngine.GUIStyleState: the look of a style in one state.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }
}
