// Stand-in for Unity's UnityEngine.SkinnedMeshRenderer: a Renderer for a skinned mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
