// Stand-in for Unity's UnityEngine.MeshCollider: a collider shaped by a mesh (none here).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
