// Stand-in for Unity's UnityEngine.GUILayoutUtility: nothing is laid out, so the last rectangle is empty.
namespace UnityEngine
{
    public static class GUILayoutUtility
    {
        public static Rect GetLastRect()
        {
            return new Rect();
        }
    }
}
