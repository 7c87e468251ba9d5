/*
 * Handles trigger collisions for an arrow, using the target mode from SetArrowTarget and a
 * substring match on the other object's name to decide what was struck. In castle mode it damages
 * the castle once. In single-enemy mode it delivers one hit to a skeleton, a boss or an enemy
 * shield, and the shield strips non-arcane damage. In multiple-enemy mode it hits each enemy
 * entered until a path object is touched. The hit flags are public state and are reset in Start.
 */
using UnityEngine;
using EvbeNia;

public class BaCollider : MonoBehaviour {
    
	//-------------------------------------------------------------------------
	public enum ArrowTarget {
        NoTarget,
        Castle,
        Enemy,
        MultipleEnemy
    };

	//-------------------------------------------------------------------------
    [HideInInspector]
    public bool hitPath;
    [HideInInspector]
    public bool hitShieldSpell;		// arrow hit a mage spell
    [HideInInspector]
    public bool targetHit;
    
	[HideInInspector]
    public ArrowTarget arrowTarget;
    [HideInInspector]
    public float potentialDamage;
	[HideInInspector]
	public ArrowData arrowData;
    
	[HideInInspector]
	public GameObject enemyHit;

	private void OnTriggerEnter (Collider _other)
    {
        // Cleared on every trigger entry, so it names an enemy only when this same entry delivered
        // the single-target hit to a skeleton or boss.
        enemyHit = null;

        LgBaseClass.DebugLog("TriggerEnter : " + _other.name + " arrowTarget : " + arrowTarget.ToString());
        switch (arrowTarget)
        {
            case ArrowTarget.NoTarget:

                // Arrows with no target ignore every collision.
                return;

            case ArrowTarget.Castle:

                // hitPath works as a one-shot latch here: once the castle is damaged, later castle
                // contacts deal nothing more.
                if (!hitPath)
                {
                    if (_other.transform.name.Contains("Castle"))
                    {
                        BaMainGameFsm.CastleDamage(potentialDamage);
                        hitPath = true;
                    }
                }
                break;

            case ArrowTarget.Enemy:

                // After the arrow touches a path object, it stops affecting anything in this mode.
                if (!hitPath)
                {
                    if (_other.transform.name.Contains("path"))
                    {
                        hitPath = true;
                    }
					// area attacks like wall of fire and lightning do not necessarily abort the arrow
					if (_other.transform.name.Contains("ShieldRef"))
					{
						hitShieldSpell = true;
					}
                    if (_other.transform.name.Contains("EnemyShield"))
                    {
						LgBaseClass.DebugLog("EnemyShield Hit: " + arrowData.DamageType);
                        // Setting targetHit here means a skeleton or boss matched afterwards, even
                        // in this same call, receives no second hit.
                        targetHit = true;

						// cancel damage and knockback unless it is arcane damage
						if (arrowData.DamageType != DamageType.Arcane)
						{
							// For example, a non-arcane arrow with potentialDamage 10 reaches the
							// shield with 0 damage, no knockback and no debuff, while an arcane
							// one delivers the full 10.
							potentialDamage = 0;
							arrowData.KnockbackAmount = 0;
							// debuffs are cancelled by the shield as well
							arrowData.Debuff = Debuffs.None;
						}

                        // The impact location is the arrow's own position at entry, not the
                        // contact point.
                        arrowData.ImpactLocation = gameObject.transform.position;
                        _other.gameObject.GetComponent<BaCollisionMessageHandler>().SetHitByArrow(potentialDamage, arrowData);
                    } 
                    if (_other.transform.name.Contains("skeleton") ||
                        _other.transform.name.Contains("Skeleton") ||
                        _other.transform.name.Contains("Boss"))
                    {
                        // targetHit limits single-enemy mode to one delivered hit per arrow.
                        if (!targetHit)
                        {
                            targetHit = true;
                            arrowData.ImpactLocation = gameObject.transform.position;
                            enemyHit = _other.gameObject;
                            _other.gameObject.GetComponent<BaCollisionMessageHandler>().SetHitByArrow(potentialDamage, arrowData);
                        }
                    }
                }
                break;

            case ArrowTarget.MultipleEnemy:

                if (!hitPath)
                {
                    // There is no targetHit check here, so every enemy entered before a path
                    // object receives the full potentialDamage.
                    if (_other.transform.name.Contains("skeleton") ||
                            _other.transform.name.Contains("Skeleton") ||
                            _other.transform.name.Contains("Boss"))
                    {
                        arrowData.ImpactLocation = gameObject.transform.position;
                        _other.gameObject.GetComponent<BaCollisionMessageHandler>().SetHitByArrow(potentialDamage, arrowData);
                    }

                    if (_other.transform.name.Contains("path"))
                    {
                        hitPath = true;
                    }
                    // area attacks like wall of fire and lightning do not necessarily abort the arrow
                    if (_other.transform.name.Contains("ShieldRef"))
                    {
                        hitShieldSpell = true;
                    }
                }
                break;
        }
    }

//-------------------------------------------------------------------------
	
	private void Start () 
    {
        // Only the three flags are reset; target mode, damage and arrow data keep whatever was
        // assigned.
        hitPath = false;
        hitShieldSpell = false;
		targetHit = false;
	}

//-------------------------------------------------------------------------
	
	public void SetArrowTarget(ArrowTarget target)
    {
        arrowTarget = target;
    }
	
//-------------------------------------------------------------------------
	
	public void SetArrowData(ArrowData data)
    {
		// Shield hits in single-enemy mode change knockback and debuff through this field before
		// it is passed on.
		arrowData = data;
	}
	
//-------------------------------------------------------------------------

	private void Update ()
    {
	
	}
}
