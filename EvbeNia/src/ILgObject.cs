/*
 * Internal contract for objects that have a name and an explicit Destroy call.
 */
using UnityEngine;

interface ILgObject {
	string GetName();
	void Destroy();
}
