// Stand-in for Unity's UnityEngine.AudioSource: keeps its settings and plays nothing; isPlaying follows Play and Stop,
// and a clip that does not loop stops at its end in game time (Time.time), played from time at pitch speed.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool playing;
        float endsAt;

        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool isPlaying
        {
            get { return playing && (loop || Time.time < endsAt); }
        }
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>As in Unity, nothing plays without a clip.</summary>
        public void Play()
        {
            playing = clip != null;
            if (playing)
            {
                endsAt = Time.time + (clip.length - time) / pitch;
            }
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
