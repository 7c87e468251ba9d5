// Stand-in for Unity's UnityEngine.Texture: an asset with no data here.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
