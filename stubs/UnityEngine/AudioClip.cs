// Stand-in for Unity's UnityEngine.AudioClip: a sound; there is no audio data, so length is settable here.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
