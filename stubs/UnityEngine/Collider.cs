// Stand-in for Unity's UnityEngine.Collider: rays hit nothing and bounds are empty, except on a MeshCollider; only
// BoxColliders meet, in the trigger pass of Physics.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds
        {
            get { return new Bounds(); }
        }

        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
