/*
 * Handle to a particle effect that exposes its GameObject and particle systems; ReturnTicket hands
 * the handle back.
 */
using UnityEngine;

public interface IParticleTicket 
{
	void ReturnTicket();
	ParticleSystem[] GetParticles();
	GameObject GetGameObject();
}
