/*
 * Single callback reporting a failed load, with text describing the failure.
 */
using UnityEngine;

public interface ILgBesiegedLoading 
{
	void FailedToSuccesfullyLoad (string infoText);
}
