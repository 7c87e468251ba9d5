// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box; there is no physics, so it stays empty.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 max { get; internal set; }
    }
}
