// Stand-in for Unity's UnityEngine.Space: the axes Transform.Translate moves along. Only World is named;
// Translate(x, y, z) moves along the object's own axes.
namespace UnityEngine
{
    public enum Space
    {
        World = 0
    }
}
