// Stand-in for Unity's UnityEngine.ParticleEmitter (legacy particles): keeps whether it emits.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
    }
}
