// Stand-in for Unity's UnityEngine.ImagePosition: where a GUI image sits beside its text.
namespace UnityEngine
{
    public enum ImagePosition
    {
        ImageLeft = 0
    }
}
