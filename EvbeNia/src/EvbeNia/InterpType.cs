/*
 * Interpolation curve choices, numbered zero to three in declaration order.
 */
using UnityEngine;

namespace EvbeNia
{
	public enum InterpType
	{
		Lerp,
		Sinerp,
		Coserp,
		Hermitite
	}
}
