/*
 * Callback contract for an animation: it gets the current frame number and, at the end, whether
 * the animation will loop.
 */
using UnityEngine;

namespace EvbeNia
{
	public interface ILgAnimationListener
	{
		void AnimationCallback (int frame); 
		void AnimationComplete (bool bWillLoop);
	}
}
