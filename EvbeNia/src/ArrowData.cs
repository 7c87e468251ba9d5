using UnityEngine;

/// <summary>
/// What an arrow does to the enemy it strikes. Every shot carries its own instance, which
/// BaCollider hands to each enemy it hits and zeroes when an enemy shield takes the hit.
/// </summary>
public class ArrowData
{
	public DamageType DamageType;
	public Debuffs Debuff;
	/// <summary>
	/// Negative values push the enemy back, away from the castle.
	/// </summary>
	public float KnockbackAmount;
	public Vector3 ImpactLocation;
}
