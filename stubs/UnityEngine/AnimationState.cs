// Stand-in for Unity's UnityEngine.AnimationState: one named clip of an Animation. length is settable here, since
// there are no clip files to give it.
namespace UnityEngine
{
    public class AnimationState
    {
        internal AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }
        public float speed { get; set; } = 1f;
        public float length { get; set; }
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }

        internal AnimationState Clone()
        {
            return (AnimationState)MemberwiseClone();
        }
    }
}
