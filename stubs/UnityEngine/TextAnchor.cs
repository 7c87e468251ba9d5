// Stand-in for Unity's UnityEngine.TextAnchor: where text sits in its box (Unity's numbers).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperRight = 2
    }
}
