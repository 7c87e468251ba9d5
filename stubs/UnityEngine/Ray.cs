// Stand-in for Unity's UnityEngine.Ray: a start point and a direction.
namespace UnityEngine
{
    public struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }
}
