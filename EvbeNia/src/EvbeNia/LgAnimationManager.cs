/*
 * Drives frame callbacks for registered animation listeners, with one instance held in a static
 * field. Each update advances every listener's own clock by frame time scaled by its animation
 * state's speed. It fires callbacks for frames crossed since the previous update and reports
 * completion near the clip end. Callers add and remove listeners, and scene unload clears them
 * all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvbeNia
{
	public class LgAnimationManager : LgManager
	{
		public class AnimationListener
		{
			public ILgAnimationListener 	listener;
			public int[] 					callbackFrames;
			public AnimationState 			animState;
			public int 						framesPerSecond;
			public bool						handleTimeReset;
			public float					lastFrameTimeUpdated;
			public float 					animationTime;
			
			public AnimationListener(ILgAnimationListener listener, int[] callbackFrames, AnimationState animState, int framesPerSecond, bool handleTimeReset)
			{
				this.listener = listener;
				this.callbackFrames = callbackFrames;
				this.animState = animState;
				this.framesPerSecond = framesPerSecond;
				this.handleTimeReset = handleTimeReset;
				
				this.lastFrameTimeUpdated = animState.length;
				this.animationTime = 0;
				this.animState.time = 0;
			}
		}
		
		public static LgAnimationManager onlyInstance;
		private List<AnimationListener> AnimationListeners;
		public LgAnimationManager() : base("LgAnimationManager")
		{
			DebugAssert( onlyInstance == null, "Multiple LgAnimationManager instances not supported!" );
			onlyInstance = this;
			AnimationListeners = new List<AnimationListener>();
		}
		
		public override void DoOnApplicationUnloadScene()
		{
			AnimationListeners.Clear();
		}
		
		public override void DoUpdate ()
		{
			for( int i = 0; i < AnimationListeners.Count; ++i ) {
				AnimationListener listener = AnimationListeners[i];
				// The clock is kept per listener rather than read from animState.time.
				listener.animationTime += Time.deltaTime * listener.animState.speed;
				foreach(int frame in listener.callbackFrames) {
					// A callback frame fires when the previous recorded time is below its time and
					// the current time reaches it; frame 15 at 30 fps is 0.5 s.
					if( listener.animationTime >= (float)frame/listener.framesPerSecond &&
						listener.lastFrameTimeUpdated < (float)frame/listener.framesPerSecond) {
						listener.listener.AnimationCallback(frame);
					}
				}
				
				// Completion is reported once the clock is within 0.01 s of the length, and the
				// flag tells whether the state loops.
				if( listener.animationTime >= listener.animState.length - 0.01 ) { // fudge factor
					listener.animationTime = 0f;
					if( listener.handleTimeReset ) {
						listener.animState.time = 0f;
					}
					listener.listener.AnimationComplete(listener.animState.wrapMode == WrapMode.Loop ? true : false);
				}
				
				//Guard against the animationTime never being updated
				if (listener.lastFrameTimeUpdated == 0 && listener.animationTime == 0)
				{
					listener.animationTime = 0f;
					listener.listener.AnimationComplete(false);
				}
				
				
				// Zero is not recorded, so after a reset the pre-reset time remains the lower
				// bound.
				if( listener.animationTime != 0f ) {
					listener.lastFrameTimeUpdated = listener.animationTime;
				}
				
				if (listener.animationTime >= listener.animState.length) {
					listener.animationTime = listener.animationTime - listener.animState.length;
				}
				
			}
		}
		
		public AnimationState GetAnimationStateByName(String name, Animation myAnimation)
		{
			DebugAssert( name.Length > 0, "GetAnimationStateByName(string name), parameter name is bogus value." );
			AnimationState animState = null;
			DebugAssert( myAnimation != null, "myAnimation cannot be null" );
			foreach( AnimationState iterState in myAnimation )
			{
				if( iterState.name == name )
				{
					animState = iterState;
					break;
				}
			}
			return animState;
		}
		
		public void AddListener( AnimationListener listener )
		{
			// There is no duplicate check, so a listener added twice advances twice per update.
			AnimationListeners.Add( listener );
		}
		
		public void RemoveListener( AnimationListener listener )
		{
			// Removes the first matching reference; an absent listener is ignored.
			AnimationListeners.Remove( listener );
		}
	}
}
