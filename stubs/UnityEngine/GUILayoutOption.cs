// Stand-in for Unity's UnityEngine.GUILayoutOption: a layout hint such as GUILayout.Height.
namespace UnityEngine
{
    public class GUILayoutOption
    {
    }
}
