// Stand-in for Unity's UnityEngine.WrapMode: what a clip does at its end (Unity's numbers).
namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Loop = 2
    }
}
