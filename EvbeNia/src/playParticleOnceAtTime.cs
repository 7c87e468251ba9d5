using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the particle emitter on after a delay, then off again after a set time
/// </summary>
public class playParticleOnceAtTime : MonoBehaviour
{
	public float particleDelayTime = 3.0f;
	public float deactivateParticlesAfter = 1.0f;
	
	IEnumerator Start()
	{
		// Start runs as a coroutine, so emission begins particleDelayTime seconds after the object
		// starts and stops deactivateParticlesAfter seconds later.
		yield return new WaitForSeconds(particleDelayTime);
		particleEmitter.emit = true;
		yield return new WaitForSeconds(deactivateParticlesAfter);
		particleEmitter.emit = false;
	}

}
