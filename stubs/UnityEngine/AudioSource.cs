// Stand-in for Unity's UnityEngine.AudioSource: keeps its settings and plays nothing; isPlaying follows Play and Stop.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>As in Unity, nothing plays without a clip.</summary>
        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
