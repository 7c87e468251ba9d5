using EvbeNia;
using UnityEngine;
using EvbeNia.FsmManagement;

/// <summary>
/// AudioChannelFsm handles the individual audio playback channels. It
/// has 3 states, of which only one can be active at any given time:
/// Playing, FadeOut and Terminate
/// </summary>
public class LgAudioChannelFsm : LgPersistentFsm
{
    /// <summary>
    /// Seconds a non-interrupted, non-looping sound is rewound on resume, so a sound that waited
    /// for a channel picks up slightly earlier than its age, never before 0.
    /// </summary>
    private const float INTERUPT_TRANSITION_SPEED = 0.15f;
    private GameObject sourceGameObject;
    private AudioSource source;
    public LgAudioManager.SoundInstance _instance;    
    /// <summary>
    /// Shared by every channel so all AudioSource objects hang under one persistent
    /// "LgAudioManager" object; created by the first channel constructed.
    /// </summary>
    private static GameObject parent;
    private PlayingState playingState;
    private FadeOutState fadeOutState;
    private TerminateState terminateState;

    public class AudioFsmState : LgFsmState
    {
        protected LgAudioChannelFsm mainFsm;
        
        public AudioFsmState(LgAudioChannelFsm parent)
            : base(parent)
        {
            mainFsm = parent;
        }
    }

    /// <summary>
    /// The state associated with a sound that is playing and awaiting termination
    /// </summary>
    public class PlayingState : AudioFsmState
    {
        private float interpValue = 0.0f;

        public PlayingState(LgAudioChannelFsm parent) :
            base(parent)
        {
        }

        public override void DoPhysicsUpdate()
        {
            if( mainFsm.source.clip == null || mainFsm.source.isPlaying == false )
            {
                //The sound has finished playing, perform an 'exit state'
                SwapState( mainFsm.terminateState );
            }
            else
            {
                mainFsm._instance.age += Time.deltaTime;

                // The 0.001 tolerance stops the easing once close; without it volume would be
                // nudged forever by tiny amounts.
                if( Mathf.Abs( mainFsm.source.volume - mainFsm._instance.finalVolume ) >= 0.001f )
                {
                    // Moves 30% of the remaining gap per step, e.g. from 0 toward 0.8: 0.24, then
                    // 0.408, then 0.526.
                    mainFsm.source.volume += ( mainFsm._instance.finalVolume - mainFsm.source.volume ) * 0.3f;
                }
            }
        }

        /// <summary>
        /// Starts playback at the instance's age, so a sound resumed from the waiting list
        /// continues where it left off rather than from the start.
        /// </summary>
        public override void EnterState()
        {
            mainFsm.source.clip = mainFsm._instance.thisClip;
            mainFsm.source.pitch = mainFsm._instance.finalPitch;

            if( mainFsm._instance.Loop == false )
            {
                if( mainFsm._instance.bWasInterrupted == false )
                {
                    // Example: age 0.5 becomes 0.35; age 0.1 becomes 0, since the clamp floor is
                    // 0.
                    mainFsm._instance.age = Mathf.Clamp( mainFsm._instance.age - INTERUPT_TRANSITION_SPEED, 0.0f, mainFsm._instance.age );
                }
            }
            // Must be set after clip is assigned, since the time is relative to the current clip.
            mainFsm.source.time = mainFsm._instance.age;
            mainFsm.source.loop = mainFsm._instance.Loop;

            mainFsm.source.Play();
            // Reset after use so the next termination is not treated as another interruption
            // unless Interrupt() sets it again.
            mainFsm._instance.bWasInterrupted = false;

            // Resumed or looping sounds start silent and are eased in by DoPhysicsUpdate; a fresh
            // one-shot starts at full volume so short clips are not lost to the ramp.
            if( mainFsm._instance.age > 0.10f || mainFsm._instance.Loop )
            {
                mainFsm.source.volume = 0.0f;
            }
            else
            {
                mainFsm.source.volume = mainFsm._instance.finalVolume;
            }
        }
    }

    public class FadeOutState : AudioFsmState
    {
        private float interpValue = 0.0f;

        public FadeOutState(LgAudioChannelFsm parent) :
            base(parent)
        {
        }

        /// <summary>
        /// Linear fade: the rate set on entry removes the starting volume over FadeOutLength
        /// seconds, then terminates below 0.01.
        /// </summary>
        public override void DoPhysicsUpdate()
        {
            mainFsm.source.volume -= interpValue * Time.deltaTime;

            if( mainFsm.source.volume < 0.01f )
            {
                SwapState( mainFsm.terminateState );
            }
        }

        public override void EnterState()
        {
            // Example: volume 0.8 and FadeOutLength 0.1 give 8 per second, about 0.16 per 0.02 s
            // step. A FadeOutLength of 0 gives an infinite or NaN rate.
            interpValue = mainFsm.source.volume / mainFsm._instance.FadeOutLength;
        }
    }

    public class TerminateState : AudioFsmState
    {
        public bool bWasInterrupted = false;

        public TerminateState(LgAudioChannelFsm parent) :
            base(parent)
        {
        }

        public override void DoPhysicsUpdate()
        {
            // Halves volume each step in case the swap to null has not completed yet.
            mainFsm.source.volume /= 2.0f;
        }

        public override void EnterState()
        {
            mainFsm.source.volume /= 2.0f;

            // Leaves the state at once; ExitState does the real cleanup.
            SwapState( null );
        }

        /// <summary>
        /// Clearing _instance is what makes IsPlaying() false, which the manager uses to return
        /// this channel to its pool. An interrupted instance is requeued with its age, so it can
        /// resume later.
        /// </summary>
        public override void ExitState()
        {
            if( mainFsm._instance != null )
            {
                if( mainFsm._instance.bWasInterrupted == true )
                {
                    LgAudioManager.HandleInterruptedSound( mainFsm._instance );
                }
                mainFsm._instance = null;
            }
            mainFsm.source.Stop();
            mainFsm.source.clip = null;
        }
    }

    /// <summary>
    /// Create a new AudioChannelFsm, this will make sure, that it receives any
    /// LgPersistentFsm events.
    /// </summary>
    /// <param name="name">Used to identify the instance in memory</param>
    public LgAudioChannelFsm(string name)
        : base(name)
    {
        sourceGameObject = new GameObject();
        sourceGameObject.name = name;
        source = sourceGameObject.AddComponent<AudioSource>();
        GameObject.DontDestroyOnLoad( sourceGameObject );

        if( parent == null )
        {
            parent = new GameObject();
            parent.name = "LgAudioManager";
            GameObject.DontDestroyOnLoad( parent );
        }

        sourceGameObject.transform.parent = parent.transform;
        playingState = new PlayingState( this );
        fadeOutState = new FadeOutState( this );
        terminateState = new TerminateState( this );
    }

    /// <summary>
    /// Use this to mute/un-mute the AudioSource
    /// </summary>
    /// <param name="bMute">if true, this AudioSource will be muted.</param>
    public void Mute( bool bMute )
    {
        source.mute = bMute;
    }

    /// <summary>
    /// The AudioSource will try to play its AudioClip. This can
    /// fail if the resource is not found, the AudioSource will be
    /// muted or something.
    /// </summary>
    /// <param name="clip">The SoundInstance object to play</param>
    public void Play( LgAudioManager.SoundInstance clip )
    {
        if( CurrentState != null )
        {
            LgBaseClass.DebugLogWarning( "This sound should have ended already, its on the avail list: " + GetCurrentStateName() );
            
            if( instance != null )
            {
                LgBaseClass.DebugLogWarning( "instance is: " + instance.name );
            }
        }

        LgBaseClass.DebugAssert( CurrentState == null , "Don't call play on a playing channel!" );
        LgBaseClass.DebugAssert( clip != null && clip.thisClip != null, "Invalid params" );

        _instance = clip;

        SwapState( playingState );
    }

    /// <summary>
    /// The AudioSource will be interrupted by another Sound that has a higher priority. The playing
    /// sound will fade quickly and attempt to resume after the interrupting sound finishes playing.
    /// </summary>
    public void Interrupt()
    {
        if( IsPlaying() && CurrentState == playingState && IsExitingState() == false )
        {
            _instance.bWasInterrupted = true;
            source.volume = source.volume / 2.0f;
            SwapState( terminateState );
        }
    }

    /// <summary>
    /// Immediately stops the audio and returns the object
    /// back to the manager.
    /// </summary>
    public void Terminate()
    {
        // Calls ExitState before SwapState so cleanup runs even when the channel is in another
        // state or none.
        terminateState.ExitState();
        SwapState( null );
    }

    /// <summary>
    /// Stops the sound according to the sound's FadeOutLength property
    /// </summary>
    public void StopSound()
    {
        LgBaseClass.DebugAssert( CurrentState != null, "Don't call stop on a sound that isnt playing!" );

        SwapState( fadeOutState );
    }

    public bool IsPlaying()
    {
        return ( _instance != null );
    }

    public LgAudioManager.SoundInstance instance
    {
        get { return _instance; }
        private set { }
    }
}
