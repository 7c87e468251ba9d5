// Stand-in for Unity's UnityEngine.Mesh: an asset with no data here.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
