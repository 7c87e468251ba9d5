/*
 * Enums for damage types, buffs and debuffs, each with None as value zero.
 */
using UnityEngine;
public enum DamageType
{
	None,
	Normal,
	Arcane,
	Unholy,
	Explosive,
	Cold,
	Fire
}

public enum Buffs
{
	None,
	Hasted,
	Regeneration
}

public enum Debuffs
{
	None,
	Poisoned,
	Slowed,
	Stunned
}
