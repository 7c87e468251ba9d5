/*
 * Wraps one scene AudioSource, found by GameObject name, in a small state machine so it can start
 * with a volume fade-in and stop with a fade-out. The constructor finds the source, applies the
 * volume shared by all instances, creates the two states and registers with the FSM manager.
 * Play(fadeIn) enters the playing state, which ramps the volume from near zero up to the level
 * captured on entry. Stop(fadeOut) enters the stopping state, which ramps down from the captured
 * level and restores it on exit, so the next play starts at that same level. On web builds served
 * from a file path, the clip is read from an .ogg file next to the data folder and swapped in at
 * play time.
 */
using UnityEngine;
using EvbeNia.FsmManagement;

namespace EvbeNia.Audio
{
	public class LgSound : LgFsm 
	{
        /// <summary>
        /// Every constructor call overwrites this, so it refers to the most recently created sound.
        /// </summary>
        public static LgSound onlyInstance;
        private AudioSource sound;

        public LgSound(string resourcename)
            : this(resourcename, resourcename)
        { }

		public LgSound(string resourcename, string assetname) : base(resourcename) 
        {
            onlyInstance = this;
		    GameObject go = GameObject.Find(resourcename);
            LgBaseClass.DebugAssert(go != null, "Can't locate AudioSource: " + resourcename);
            sound = (AudioSource)go.GetComponent("AudioSource");
            // Applies the static level from the last SetVolume call on any instance, or 1.0 if
            // SetVolume has never been called.
            sound.volume = persistantVolume;
            LgBaseClass.DebugAssert(sound != null, "Can't locate AudioSource: " + resourcename);

            // The below is for UnityWeb ONLY asset loading, to get around the
            // issue of unable to call AudioClip.Create from a non-main thread.
            if (LgCore.IsWeb() && Application.dataPath.StartsWith("file"))
            {
                string path = Application.dataPath + "/" + assetname + ".ogg";
                LgBaseClass.DebugLog("Attempting to read audio file: " + assetname + ".ogg");
                // The read runs in the background, and the play methods check its byte count
                // before they take the clip.
                webAudioFile = new WWW(path);
            }

        playingState = new PlayingState(this);
		    stoppingState = new StoppingState(this);

		    LgFsmManager.onlyInstance.AddListener(this);
		}

        /// <summary>
        /// Static, so one SetVolume call sets the starting level for every sound constructed or
        /// re-pointed later.
        /// </summary>
        private static float persistantVolume = 1.0f;
        // this is to set new AudioSource after the LgSound was created
        public void ChangeAudioSource(string resourcename, string assetname)
        {
            // Repeats the constructor's lookup but leaves the states and the listener registration
            // alone, so the states act on the new source through the parent's field.
            UnityEngine.GameObject go = UnityEngine.GameObject.Find(resourcename);
            LgBaseClass.DebugAssert(go != null, "Can't locate AudioSource: " + resourcename);
            sound = (UnityEngine.AudioSource)go.GetComponent("AudioSource");
            sound.volume = persistantVolume;
            LgBaseClass.DebugAssert(sound != null, "Can't locate AudioSource: " + resourcename);

            // The below is for UnityWeb ONLY asset loading, to get around the
            // issue of unable to call AudioClip.Create from a non-main thread.
            if (LgCore.IsWeb() && Application.dataPath.StartsWith("file"))
            {
                string path = Application.dataPath + "/" + assetname + ".ogg";
                LgBaseClass.DebugLog("Attempting to read audio file: " + assetname + ".ogg");
                webAudioFile = new WWW(path);
            }
        }

        public GameObject GetGameObject()
        {
            return sound.gameObject;
        }

        public bool IsAudioSourceNull()
        {
            bool ret = true;

            if (sound != null)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Starts playback directly at the current volume and bypasses the FSM, so there is no fade
        /// and no state change.
        /// </summary>
        public void Play()
        {
            // This is for Web ONLY - for new AudioClip that is loaded from non-main thread
            // At the first Call to Play, AudioClip has not loaded yet, will not be ready until later one
            // hence the account for bytes > 10 (there is a header mismatch problem too)
            if (webAudioFile != null && webAudioFile.bytes.Length > 10)
            {
                sound.clip = webAudioFile.audioClip;
            }
            sound.Play();
        }
        public void Play(float fadeInTime) 
        {
            // This is for Web ONLY - for new AudioClip that is loaded from non-main thread
            if (webAudioFile != null && webAudioFile.bytes.Length > 10)
            {
                sound.clip = webAudioFile.audioClip;
            }
            // Stored before the swap so the playing state's updates read the new length; for
            // example, fadeInTime 2 with 0.5 s elapsed gives a quarter of the captured volume.
            this.fadeInTime = fadeInTime;
            SwapState(playingState);
		}

	  /// <summary>
	  /// True while either fade state is active or the source is audible, so a sound started with
	  /// plain Play still counts as playing.
	  /// </summary>
	  public bool IsPlaying()
        {
            bool ret = false;
            if (sound == null)
            {
                ret = false;
            }
            else if (CurrentState != null || sound.isPlaying)
            {
                ret = true;
            }

            return ret;
        }
		
		public override void Stop() 
        {
            // With a zero fade time, the stopping state's first update with a positive delta stops
            // the source at once.
            Stop(0.0f);
		}

		public void Stop(float fadeOutTime) 
        {
            // A stop that is already fading is not restarted, so repeated calls keep the first
            // fade time.
            if (CurrentState != stoppingState) 
            {
				this.fadeOutTime = fadeOutTime;
				SwapState(stoppingState, true);
			}
		}

		public void SetPitch(float pitch) 
        {
			sound.pitch = pitch;
		}

        public void SetVolume(float volume)
        {
            // Also stores the level statically, so sounds created later start at it.
            sound.volume = persistantVolume = volume;
        }

        public float GetVolume()
        {
            LgBaseClass.DebugAssert(sound != null, "Sound cannot be equal to null");
            return sound.volume;
        }

        public class PlayingState : LgFsmState 
        {
            protected LgSound mainFsm;
            private float delayCounter;
            private float volume;

            public PlayingState(LgSound parent) : base(parent) 
            {
				mainFsm = parent;
			}

			public override void DoUpdate() 
            {
				delayCounter += GetDeltaTime();
				
				// Once the elapsed time passes the fade length, the captured target volume is
				// held.
				if (delayCounter > mainFsm.fadeInTime) 
                {
					mainFsm.sound.volume = volume;
				} 
                else 
                {
					mainFsm.sound.volume = Mathf.Lerp (0, volume, (delayCounter / mainFsm.fadeInTime));
				}
				
				// When playback ends by itself the FSM leaves this state, and its exit restores
				// the captured volume.
				if (!mainFsm.sound.isPlaying) 
                {
					mainFsm.SwapState(null);
				}
			}

			public override void EnterState() 
            {
				delayCounter = 0;
				// The level at entry becomes the fade target, and playback then starts almost
				// silent.
				volume = mainFsm.sound.volume;
				mainFsm.sound.volume = 0.0001f;
				mainFsm.sound.Play();
			}
			
			public override void ExitState() 
            {
				mainFsm.sound.volume = volume;
			}
		}

		public class StoppingState : LgFsmState 
        {
            protected LgSound mainFsm;
            private float delayCounter;
            private float volume;

            public StoppingState(LgSound parent) : base(parent) 
            {
				mainFsm = parent;
			}
			
			public override void DoUpdate() 
            {
				delayCounter += GetDeltaTime();
				
				if (delayCounter > mainFsm.fadeOutTime) 
                {
					mainFsm.sound.Stop();
				} else 
                {
					// Example: fadeOutTime 1 with 0.25 s elapsed gives three quarters of the
					// captured volume.
					mainFsm.sound.volume = Mathf.Lerp(volume, 0, (delayCounter/mainFsm.fadeOutTime));
				}
				
				if (!mainFsm.sound.isPlaying) 
                {
					mainFsm.SwapState(null);
				}
			}
			
			public override void EnterState() 
            {
				delayCounter = 0;
				// Captured so ExitState can put the level back after the source stops, leaving the
				// sound ready to play again at its former volume.
				volume = mainFsm.sound.volume;
			}
			
			public override void ExitState() 
            {
				mainFsm.sound.volume = volume;
			}
		}

		/// <summary>
		/// Set by Play(float) and Stop(float), and read by the states through their parent
		/// reference.
		/// </summary>
		float fadeInTime;
		float fadeOutTime;
        float origVolume;
        /// <summary>
        /// Stays null except on web builds that load from a file path.
        /// </summary>
        WWW webAudioFile = null;

        PlayingState playingState;
		StoppingState stoppingState;
	}
}
