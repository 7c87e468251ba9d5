// Stand-in for Unity's UnityEngine.RectOffset: margins of a GUI element.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
    }
}
