// Stand-in for Unity's UnityEngine.GUIUtility: turns and scales the GUI drawn after it; nothing is drawn here.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
        }
    }
}
