// Stand-in for Unity's UnityEngine.Animation: named AnimationStates (the indexer makes one on demand, since there
// are no clip files) and which one plays. Nothing is animated.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;

        public WrapMode wrapMode { get; set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state = states.Find(s => s.name == name);
                if (state == null)
                {
                    state = new AnimationState(name);
                    states.Add(state);
                }
                return state;
            }
        }

        /// <summary>False when no state has that name, as in Unity.</summary>
        public bool Play(string animation)
        {
            AnimationState state = states.Find(s => s.name == animation);
            if (state != null)
            {
                playing = state;
            }
            return state != null;
        }

        /// <summary>Plays the first state.</summary>
        public bool Play()
        {
            return states.Count > 0 && Play(states[0].name);
        }

        public AnimationState PlayQueued(string animation)
        {
            AnimationState state = states.Find(s => s.name == animation);
            if (playing == null && state != null)
            {
                playing = state;
            }
            return state;
        }

        public bool IsPlaying(string name)
        {
            return playing != null && playing.name == name;
        }

        public void Stop()
        {
            playing = null;
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }

        /// <summary>A copied Animation gets its own states.</summary>
        internal override Component Copy(GameObject owner)
        {
            Animation copy = (Animation)base.Copy(owner);
            copy.states = states.ConvertAll(s => s.Clone());
            copy.playing = playing == null ? null : copy.states[states.IndexOf(playing)];
            return copy;
        }
    }
}
