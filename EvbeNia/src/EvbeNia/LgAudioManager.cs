/*
 * Pools a fixed number of sound-effect and music channels and plays named clips through them,
 * using scene objects that carry clip settings as the catalogue. On scene load, the Sfx and Music
 * setting components are indexed by lower-cased name. PlaySfx and PlayMusic copy a setting into a
 * SoundInstance with its own ID and hand it to a free channel. When every effect channel is busy,
 * the instance joins a waiting list. Each fixed update frees finished channels, ages and prunes
 * waiting sounds, then either starts the highest-priority waiter or interrupts a lower-priority
 * channel, whose sound is queued again. Music has no waiting list and no priority handling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvbeNia
{
    public class LgAudioManager : LgManager
    {
        #region Public Members

        /// <summary>
        /// Set by the constructor, and every static method reaches the pools through it, so the
        /// manager must be constructed before any static call.
        /// </summary>
        public static LgAudioManager onlyInstance;

        #endregion

        const float SOUND_CLIP_LENGTH = 0.25f;     //A waiting clip must have AT LEAST this much time remaining to attempt to play.
        /// <summary>
        /// Also the default fade-out length of a SoundInstance.
        /// </summary>
        public const float SOUND_FADE_IN_LENGTH = 0.1f;

        /// <summary>
        /// One request to play a clip. It carries the volume and pitch randomised at creation and
        /// its playback age, so it can wait, be interrupted and resume from about where it was.
        /// </summary>
        public class SoundInstance
        {
            public string name = null;
            public AudioClip thisClip = null;
            public float FadeOutLength = SOUND_FADE_IN_LENGTH;
            int _priority;

            public bool Loop = false;

            public float AudioCutoff = 0.0f; //the interval into the clip after which its priority drops (no discernible audio remaining)

            /// <summary>
            /// Shared by both constructors, so effect and music instances draw their IDs from one
            /// increasing sequence.
            /// </summary>
            static int SoundInstanceId = 0;
            public int InstanceId = -1; //unique ID per instance of these.

            /// <summary>
            /// Seconds into the clip. It grows while the sound waits here as well as while it
            /// plays, and the channel starts playback near this offset, so time spent waiting is
            /// skipped.
            /// </summary>
            public float age = 0.0f;
            public float finalVolume = 0.0f;
            public float finalPitch = 0.0f;

            public SoundInstance( LgAudioManagerSfx clip )
            {
                name = clip.name;
                thisClip = clip.thisClip;                
                Priority = clip.Priority;
                Loop = clip.Loop;
                FadeOutLength = clip.FadeOutLength;
                AudioCutoff = clip.AudioCutoff;
                
                //if AudioCutoff is invalid, set the appropriate ranges.
                if( AudioCutoff == 0.0f && thisClip != null )
                {
                    AudioCutoff = thisClip.length * 0.90f;                    
                }

                //Determine 'final' Volume
                float tempVol = LgBaseClass.RandomFloat( ( clip.Volume - clip.VolumeRandom ), ( clip.Volume + clip.VolumeRandom ) );
                finalVolume = Mathf.Clamp( tempVol, 0.0f, 1.0f );

                //Determine 'final' Pitch 
                finalPitch = LgBaseClass.RandomFloat( ( clip.Pitch - clip.PitchRandom ), ( clip.Pitch + clip.PitchRandom ) );


                InstanceId = SoundInstanceId++;

                age = 0.0f;
            }

            /// <summary>
            /// Music instances copy no priority, cutoff or fade length, so _priority and
            /// AudioCutoff stay 0 and FadeOutLength keeps its default. For a non-looping track,
            /// Priority therefore reads -1 as soon as age is above zero.
            /// </summary>
            public SoundInstance( LgAudioManagerMusic music )
            {
                name = music.name;
                thisClip = music.thisClip;
                Loop = music.Loop;
                finalVolume = music.Volume;
                finalPitch = music.Pitch;
                InstanceId = SoundInstanceId++;

                age = 0.0f;
            }

            /// <summary>
            /// A non-looping sound past its cutoff reports -1, lower than any priority of zero or
            /// more. It then loses to waiting sounds and is the first candidate for interruption.
            /// </summary>
            public int Priority
            {
                get
                {
                    if( Loop == false
                        && age > AudioCutoff )
                    {
                        return -1;
                    }

                    return _priority;
                }
                set
                {
                    _priority = value;
                }
            }

            /// <summary>
            /// The channel sets this when it interrupts the sound, and its terminate step then
            /// re-queues the instance through HandleInterruptedSound.
            /// </summary>
            public bool bWasInterrupted = false;
        }

        LgObjectPool<LgAudioChannelFsm> SfxChannelsPool; //pool to hold the number of audio object available for use.
        /// <summary>
        /// Keeps creation order, so the channel index used by the getters and by muting stays
        /// stable whether or not a channel is in use.
        /// </summary>
        List<LgAudioChannelFsm> SfxChannelsList; //maintain record of ALL available instances

        LgObjectPool<LgAudioChannelFsm> MusicChannelsPool; //pool to hold the number of audio object available for use.
        List<LgAudioChannelFsm> MusicChannelsList; //maintain record of ALL available instances

        Dictionary<string, LgAudioManagerSfx> SourceSfxClips = new Dictionary<string, LgAudioManagerSfx>(); //records all audio clips found in scene, to copy out useful data.
        List<SoundInstance> SfxWaitingList = new List<SoundInstance>();  //records all sounds wanting to play, but currently have no available channels.


        Dictionary<string, LgAudioManagerMusic> SourceMusicClips = new Dictionary<string, LgAudioManagerMusic>(); //records all audio clips found in scene, to copy out useful data.


        /// <summary>
        /// Maintain the Singleton pattern for this manager...there must be only 1 LgAudioManager
        /// </summary>
        public LgAudioManager()
            : base( "LgAudioManager" )
        {
            // A second construction only asserts, then takes over onlyInstance.
            LgBaseClass.DebugAssert( onlyInstance == null, "Multiple LgAudioManager instances not supported!" );
            onlyInstance = this;
            
            SfxChannelsPool = new LgObjectPool<LgAudioChannelFsm>( "LgAudioChannelsPool" );
            SfxChannelsList = new List<LgAudioChannelFsm>( LgCore.EngineParams.MAX_AUDIO_SFX_CHANNELS );
            
            for( int i = 0; i < LgCore.EngineParams.MAX_AUDIO_SFX_CHANNELS; i++ )
            {
                LgAudioChannelFsm newChannel = new LgAudioChannelFsm( "SfxChannel" + (i + 1) );
                // Each channel is started before it is pooled, and its GameObject is created to
                // survive scene loads.
                newChannel.Start();
                SfxChannelsPool.AddObject( newChannel );
                SfxChannelsList.Add( newChannel );
            }

            MusicChannelsPool = new LgObjectPool<LgAudioChannelFsm>( "LgMusicChannelsPool" );
            MusicChannelsList = new List<LgAudioChannelFsm>( LgCore.EngineParams.MAX_AUDIO_MUSIC_CHANNELS );

            for( int i = 0; i < LgCore.EngineParams.MAX_AUDIO_MUSIC_CHANNELS; i++ )
            {
                LgAudioChannelFsm newChannel = new LgAudioChannelFsm( "MusicChannel" + ( i + 1 ) );
                newChannel.Start();
                MusicChannelsPool.AddObject( newChannel );
                MusicChannelsList.Add( newChannel );
            }            
        }

        /// <summary>
        /// We need to clear the manager each time a new LEVEL is loaded because the preset sounds
        /// for the manager will be different in each level.
        /// </summary>
        public override void DoOnApplicationLoadScene()
        {
            // Collects the names of duplicates so each category gets a single warning.
            string errorMessage = string.Empty;
            
            // Adds to whatever the dictionaries already hold; only the unload and additive-load
            // handlers empty them.
            var sourceList = Object.FindSceneObjectsOfType( typeof( LgAudioManagerSfx ) ) as LgAudioManagerSfx[];
            for( int i = 0; i < sourceList.Length; i++ )
            {
                // Components without a clip are skipped and never become playable names.
                if( sourceList[i].thisClip != null )
                {
                    // Keys are lower-cased, and PlaySfx, PlayMusic and GetChannelForSound
                    // lower-case their argument, so lookups ignore case.
                    string soundName = sourceList[i].name.ToLower();

                    // The first object found under a name wins, and later ones are only reported.
                    if( SourceSfxClips.ContainsKey( soundName ) )
                    {
                        errorMessage = errorMessage + soundName + ";";
                    }
                    else
                    {
                        SourceSfxClips.Add( soundName, sourceList[i] );
                    }
                }
            }

            if (errorMessage.Length > 0)
            {
                LgBaseClass.DebugLogWarning("AudioClips in scene multiple times: " + errorMessage);
            }

            errorMessage = string.Empty;

            var musicSources = Object.FindSceneObjectsOfType(typeof(LgAudioManagerMusic)) as LgAudioManagerMusic[];
            for (int i = 0; i < musicSources.Length; i++)
            {
                if( musicSources[i].thisClip != null )
                {
                    string soundName = musicSources[i].name.ToLower();

                    if( SourceMusicClips.ContainsKey( soundName ) )
                    {
                        errorMessage = errorMessage + soundName + ";";
                    }
                    else
                    {
                        LgBaseClass.DebugLog( "adding music: " + soundName );
                        SourceMusicClips.Add( soundName, musicSources[i] );
                    }
                }
            }

            if (errorMessage.Length > 0)
            {
                LgBaseClass.DebugLogWarning("AudioClips in scene multiple times: " + errorMessage);
            }

        }

        /// <summary>
        /// Terminates every used channel of both kinds and returns it to its pool. Resume does
        /// nothing, so sounds cut here do not come back, except that a channel whose instance is
        /// flagged as interrupted re-queues it while terminating.
        /// </summary>
        public override void DoOnApplicationPause()
        {
            for (int i = onlyInstance.SfxChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.SfxChannelsPool.GetUsedObject(i);
                channel.Terminate();
                SfxChannelsPool.FreeObject(channel);
            }
            
            for (int i = MusicChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.MusicChannelsPool.GetUsedObject(i);
                channel.Terminate();
                MusicChannelsPool.FreeObject(channel);
            }
        }

        public override void DoOnApplicationResume()
        {
        }

        /// <summary>
        /// Rebuilds both catalogues from all loaded scenes so clips in the additive scene become
        /// playable; channels already playing are left alone.
        /// </summary>
        public override void DoOnApplicationLoadAdditiveScene()
        {
            onlyInstance.SourceMusicClips.Clear();
            onlyInstance.SourceSfxClips.Clear();
            onlyInstance.DoOnApplicationLoadScene();
        }
        /// <summary>
        /// Terminates only the effect channels, so music keeps playing across the unload even
        /// though its catalogue entry is dropped.
        /// </summary>
        public override void DoOnApplicationUnloadScene()
        {
            for (int i = onlyInstance.SfxChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.SfxChannelsPool.GetUsedObject(i);
                channel.Terminate();
                SfxChannelsPool.FreeObject(channel);
            }

            // Cleared after the terminations, so any instances re-queued by interrupted channels
            // are dropped as well.
            SfxWaitingList.Clear();
            SourceSfxClips.Clear();
            SourceMusicClips.Clear();
        }

		/// <summary>
		/// mute the sfx channels only.
		/// </summary>
        public static void MuteSfx( bool bMute )
        {
            // Walks the full list, so idle channels are muted too and stay muted when they are
            // reused later.
            for( int i = 0; i < onlyInstance.SfxChannelsList.Count; i++ )
            {
                onlyInstance.SfxChannelsList[i].Mute( bMute );
            }
        }

		/// <summary>
		/// Mute the music channels only.
		/// </summary>
        public static void MuteMusic( bool bMute )
        {
            for( int i = 0; i < onlyInstance.MusicChannelsList.Count; i++ )
            {
                onlyInstance.MusicChannelsList[i].Mute( bMute );
            }
        }

		/// <summary>
		/// Gets a audio channel FSM that has an instance of the specified sound name playing.
		/// </summary>
		/// <returns>The channel for sound.</returns>
		/// <param name="name">Name.</param>
        public static LgAudioChannelFsm GetChannelForSound( string name )
        {
            // Searches music channels before effect channels and returns the first match; returns
            // null when no used channel holds that name.
            LgAudioChannelFsm ret = null;

            for ( int i = 0; i < onlyInstance.MusicChannelsPool.GetUsedCount(); i++ )
            {
                if ( onlyInstance.MusicChannelsPool.GetUsedObject( i ).instance != null
                    && onlyInstance.MusicChannelsPool.GetUsedObject( i ).instance.name.ToLower() == name.ToLower() )
                {
                    ret = onlyInstance.MusicChannelsPool.GetUsedObject( i );
                    break;
                }
            }

            if( ret == null )
            {
                for ( int i = 0; i < onlyInstance.SfxChannelsPool.GetUsedCount(); i++ )
                {
                    if ( onlyInstance.SfxChannelsPool.GetUsedObject( i ).instance != null
                        && onlyInstance.SfxChannelsPool.GetUsedObject( i ).instance.name.ToLower() == name.ToLower() )
                    {
                        ret = onlyInstance.SfxChannelsPool.GetUsedObject( i );
                        break;
                    }
                }
            }
            return ret;
        }

		/// <summary>
		/// Play the music with the specified name.
		/// </summary>
		/// <returns>The music.</returns>
		/// <param name="musicName">Music name.</param>
        public static int PlayMusic( string musicName )
        {
            int ret = -1;

            LgAudioManagerMusic clip = null; 

            // A missing name only logs a warning, and the method returns -1.
            if (!onlyInstance.SourceMusicClips.ContainsKey(musicName.ToLower()))
            {
                LgBaseClass.DebugLogWarning("Can't locate music: " + musicName, "LgAudioManager");
            }
            else
            {
                clip = onlyInstance.SourceMusicClips[musicName.ToLower()];
            }

            if( clip != null )
            {
                SoundInstance newInstance = new SoundInstance( clip );
                ret = newInstance.InstanceId;
                // Music never queues: if no music channel is free, the instance is dropped, but
                // its ID is still returned.
                PlayMusicInstance( newInstance );
            }

            return ret;
        }

		/// <summary>
		/// Plays the audio clip. returns the instance ID of the sound, or -1 if the sound doesn't play.
		/// </summary>
		/// <returns>The Instance ID of the sound played.</returns>
		/// <param name="audioClipName">Audio clip name.</param>
        public static int PlaySfx(string audioClipName)
        {
            int ret = -1;
           
            if (onlyInstance.SourceSfxClips.ContainsKey(audioClipName.ToLower()))
            {
                LgAudioManagerSfx clip = onlyInstance.SourceSfxClips[audioClipName.ToLower()];

                if( clip != null )
                {
                    SoundInstance newInstance = new SoundInstance( clip );
                    // The ID is returned even when the sound has to wait, but StopSfx only finds
                    // the sound once it holds a channel.
                    ret = newInstance.InstanceId;
                    PlaySoundInstance( newInstance );   
                }
            }
            else
            {
                LgBaseClass.DebugLogWarning("Can't locate sound: " + audioClipName, "LgAudioManager");
            }

            return ret;
        }

		/// <summary>
		/// Plays the sound instance.
		/// CANNOT BE USED WITH BACKGROUND MUSIC
		/// returns false if the instance had to wait, or true if it played right away.
		/// </summary>
		/// <param name="instance">Instance.</param>
        public static bool PlaySoundInstance( SoundInstance instance )
        {
            bool bRet = false;
            // A null result means every effect channel is busy.
            LgAudioChannelFsm channel =  onlyInstance.SfxChannelsPool.UseObject();

            if( channel != null )
            {
                channel.Play( instance );
                bRet = true;
            }
            else
            {
                // The fixed update later decides whether this waiter gets a free channel or
                // preempts a busy one.
                onlyInstance.SfxWaitingList.Add( instance );
            }

            return bRet;
        }

		/// <summary>
		/// Plays the music instance.
		/// Returns false, if there were no available channels,
		/// otherwise it returns true
		/// </summary>
		/// <param name="instance">Instance.</param>
        public static bool PlayMusicInstance(SoundInstance instance)
        {
            bool bRet = false;
            LgAudioChannelFsm channel = onlyInstance.MusicChannelsPool.UseObject();

            LgBaseClass.DebugAssert( channel != null, "Requested to play more audio track than were requested in Core Loader" );

            if( channel != null )
            {
                channel.Play( instance );
                bRet = true;
            }
            
            return bRet;
        }

		/// <summary>
		/// Stops the specified Sfx playing.
		/// </summary>
		public static bool StopSfx(int instanceId)
        {
            bool ret = false;

            // Matches only sounds that hold a channel and fades the first one found over its
            // FadeOutLength; a waiting instance stays in the list.
            for (int i = onlyInstance.SfxChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.SfxChannelsPool.GetUsedObject(i);
                
                if (channel.instance != null
                    && channel.instance.InstanceId == instanceId)
                {
                    ret = true;
                    channel.StopSound();
                    break;
                }
            }

            return ret;
        }

		/// <summary>
		/// Iterates through the Music Channels and stops the channel playing the specified music track.
		/// </summary>
		/// <param name="instanceId">Instance identifier.</param>
        public static bool StopMusic(int instanceId)
        {
            bool ret = false;

            for (int i = onlyInstance.MusicChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.MusicChannelsPool.GetUsedObject(i);
                
                if (channel.instance != null
                    && channel.instance.InstanceId == instanceId)
                {
                    ret = true;
                    channel.StopSound();
                    break;
                }
            }

            return ret;
        }

		/// <summary>
		/// Checks the instances used and returns the instance with the highest priority.
		/// </summary>
		/// <returns>The highest priority sound.</returns>
        SoundInstance GetHighestPriorityWaitingSound()
        {
            // The strict comparison keeps the earliest of equal priorities, so ties go to the
            // sound that queued first.
            SoundInstance ret = null;

            if( SfxWaitingList.Count > 0 )
            {
                ret = SfxWaitingList[0];
                for( int i = 0; i < SfxWaitingList.Count; i++ )
                {
                    if( SfxWaitingList[i].Priority > ret.Priority )
                    {
                        ret = SfxWaitingList[i];
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Each tick runs in this order: free a finished effect channel, age and prune waiting
        /// sounds, place one waiter, then free a finished music channel. Each freeing loop stops at
        /// the first idle channel, so several channels that finish together are released over
        /// consecutive ticks.
        /// </summary>
        public override void DoFixedUpdate()
        {
            //check playing sounds to see if they are done.
            for (int i = onlyInstance.SfxChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.SfxChannelsPool.GetUsedObject(i);
                // IsPlaying stays true while the channel holds an instance, and the channel's
                // terminate step clears it when playback ends.
                if (!channel.IsPlaying())
                {
                    onlyInstance.SfxChannelsPool.FreeObject(channel);
                    break;
                }
            }

            for( int i = 0; i < SfxWaitingList.Count; i++ )
            {
                // Example: a 1.0 s clip that has waited 0.8 s has 0.2 s left, less than
                // SOUND_CLIP_LENGTH, so it is dropped unless it loops; a null clip is dropped the
                // same way.
                SfxWaitingList[i].age += Time.deltaTime;
                if( SfxWaitingList[i].thisClip == null ||                             
                    SfxWaitingList[i].thisClip.length - SfxWaitingList[i].age < SOUND_CLIP_LENGTH )
                {                    
                    if( SfxWaitingList[i].Loop == false )
                    {
                        SfxWaitingList.RemoveAt( i );
                        // At most one expired waiter is removed per tick.
                        break;
                    }
                }                
            }

            //attempt to play next highest priority sound (if availble only
            if( SfxWaitingList.Count > 0 )
            {
                SoundInstance si = GetHighestPriorityWaitingSound();

                // With a free channel the chosen waiter starts at once; at most one waiter is
                // placed per tick.
                if( SfxChannelsPool.GetFreeCount() > 0 )
                {
                    SfxWaitingList.Remove( si );
                    PlaySoundInstance( si );
                }
                else
                {
                    // Reached only when every channel is busy, so used index 0 exists as long as
                    // at least one effect channel was created.
                    LgAudioChannelFsm lowestChannel = SfxChannelsPool.GetUsedObject(0);
                    
                    //find lowest used channel.
                    for( int i = 0; i < onlyInstance.SfxChannelsPool.GetUsedCount(); i++ )
                    {
                        if( lowestChannel.instance.Priority > SfxChannelsPool.GetUsedObject(i).instance.Priority )
                        {
                            lowestChannel = SfxChannelsPool.GetUsedObject(i);
                        }
                    }

                    //if the highest wait priority is greater than the lowestchannel priority, interrupt the channel
                    if( lowestChannel.instance.Priority < si.Priority )
                    {
                        lowestChannel.Interrupt();
                    }
                }
            }

            //check playing music to see if it is done.
            for (int i = onlyInstance.MusicChannelsPool.GetUsedCount() - 1; i >= 0; i--)
            {
                LgAudioChannelFsm channel = onlyInstance.MusicChannelsPool.GetUsedObject(i);
                if (!channel.IsPlaying())
                {
                    onlyInstance.MusicChannelsPool.FreeObject(channel);
                    break;
                }
            }
        }

        /// <summary>
        /// A channel's terminate step calls this for instances flagged as interrupted. The instance
        /// keeps its age, so it resumes near where it stopped.
        /// </summary>
        public static void HandleInterruptedSound( SoundInstance sound )
        {
            onlyInstance.SfxWaitingList.Add( sound );
        }
        #region Channel Data Getters

        public static int GetPlayingInstanceForSfxChannel( int channel )
        {
            // Indexes the creation-order list, so an idle channel gives -1 rather than an error.
            LgBaseClass.DebugAssert( channel >= 0 && channel < onlyInstance.SfxChannelsList.Count, "Out of bounds" );

            SoundInstance si = onlyInstance.SfxChannelsList[channel].instance;
            int ret = -1;
            if( si != null )
            {
                ret = si.InstanceId;
            }
            return ret;
        }

        public static string GetPlayingSfxNameForChannel( int channel )
        {
            LgBaseClass.DebugAssert( channel >= 0 && channel < onlyInstance.SfxChannelsList.Count, "Out of bounds" );

            SoundInstance si = onlyInstance.SfxChannelsList[channel].instance;
            string ret = string.Empty;
            if( si != null )
            {
                ret = si.name;
            }
            return ret;
        }

        public static int GetPlayingInstanceForMusicChannel( int channel )
        {
            LgBaseClass.DebugAssert( channel >= 0 && channel < onlyInstance.MusicChannelsList.Count, "Out of bounds" );

            SoundInstance si = onlyInstance.MusicChannelsList[channel].instance;
            int ret = -1;
            if( si != null )
            {
                ret = si.InstanceId;
            }
            return ret;
        }

        public static string GetPlayingMusicNameForChannel( int channel )
        {
            LgBaseClass.DebugAssert( channel >= 0 && channel < onlyInstance.MusicChannelsList.Count, "Out of bounds" );

            SoundInstance si = onlyInstance.MusicChannelsList[channel].instance;
            string ret = string.Empty;
            if( si != null )
            {
                ret = si.name;
            }
            return ret;
        }


        #endregion
    }
}
