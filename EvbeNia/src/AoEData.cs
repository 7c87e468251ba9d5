using UnityEngine;

/// <summary>
/// Parameters of one area effect (BaAoEFsm). An instant effect deals ThisDamage and ThisKnockback
/// once; a lasting one deals ThisDamage per second for ThisDuration seconds.
/// </summary>
public class AoEData
{
	public AoEType ThisType;
	public Vector3 ThisPosition;
	public Vector2 ThisSize;
	public float ThisDamage;
	public float ThisKnockback;
	public float ThisMaxDistForEffect;
	public float ThisDuration;
}
