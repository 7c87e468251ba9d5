// Stand-in for Unity's UnityEngine.ParticleSystem: draws nothing. Once played it is alive until Stop, or, when it does
// not loop, until startLifetime has passed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        float playedAt;

        public bool loop { get; set; } = true;
        public float startLifetime { get; set; } = 5f;
        public float startSize { get; set; } = 1f;

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
        }

        public bool IsAlive(bool withChildren)
        {
            return playing && (loop || Time.time < playedAt + startLifetime);
        }
    }
}
