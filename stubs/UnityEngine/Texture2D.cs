// Stand-in for Unity's UnityEngine.Texture2D: an image with no pixels here.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
