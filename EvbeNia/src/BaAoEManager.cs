using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registry of the live area effects, through which they reach the enemies. Instant effects
/// (explosions, boulders) strike every enemy in range once, on the first update after they are
/// added; lasting effects (fire) burn the enemies in range on every update until destroyed.
/// </summary>
public static class BaAoEManager
{
	/// <summary>
	/// Instant effects that have not struck yet; Update empties it.
	/// </summary>
	private static List<BaAoEFsm> instantEffects = new List<BaAoEFsm>();
	private static List<BaAoEFsm> effects = new List<BaAoEFsm>();

	public static void AddInstantEffect(BaAoEFsm effect)
	{
		instantEffects.Add(effect);
	}

	public static void AddEffect(BaAoEFsm effect)
	{
		effects.Add(effect);
	}

	public static void RemoveInstantEffect(BaAoEFsm effect)
	{
		instantEffects.Remove(effect);
	}

	public static void RemoveEffect(BaAoEFsm effect)
	{
		effects.Remove(effect);
	}

	/// <summary>
	/// Called by BaArrowManager each gameplay frame. A lasting effect's damage is per second.
	/// </summary>
	public static void Update(float deltaTime)
	{
		foreach (BaEnemyFsm enemy in BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies())
		{
			if (!enemy.IsAlive())
			{
				continue;
			}
			Vector3 position = enemy.MyGameObject.transform.position;
			foreach (BaAoEFsm effect in instantEffects)
			{
				if (effect.InRangeOfEffect(position))
				{
					// Enemies beyond the epicentre are thrown back from the castle (a negative
					// push), those in front of it toward the castle.
					float knockback = effect.GetKnockbackAmount();
					if (position.x > effect.GetEpicenterOfEffect().x)
					{
						knockback = -knockback;
					}
					enemy.HandleDirectTargetKnockback(knockback);
					enemy.HandleAoEDamage(effect.GetDamage(), effect.GetAoEData());
				}
			}
			foreach (BaAoEFsm effect in effects)
			{
				if (effect.InRangeOfEffect(position))
				{
					enemy.HandleAoEDamage(effect.GetDamage() * deltaTime, effect.GetAoEData());
				}
			}
		}
		instantEffects.Clear();
	}
}
