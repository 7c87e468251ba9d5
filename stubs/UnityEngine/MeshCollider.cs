// Stand-in for Unity's UnityEngine.MeshCollider: a collider shaped by a mesh. There are no meshes here, so it is
// taken as the flat ground through its object's position: rays meet it at that height.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public override Bounds bounds
        {
            get { return new Bounds { max = transform.position }; }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float along = ray.direction.y == 0f ? -1f : (transform.position.y - ray.origin.y) / ray.direction.y;
            if (along < 0f || along > distance)
            {
                return false;
            }
            hitInfo.point = ray.origin + ray.direction * along;
            return true;
        }
    }
}
