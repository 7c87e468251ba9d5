using System.Collections.Generic;
using UnityEngine;
using EvbeNia;

/// <summary>
/// Fires the player's arrows and the enemies' missiles. Player arrows are pooled clones of the
/// scene object "Arrow", each with a trigger box, a kinematic Rigidbody and a BaCollider; BaLevelFsm
/// moves them along their arcs each gameplay frame through Update. An arrow ends when it strikes,
/// reaches the path or a mage's shield, or flies too long; explosive, flame and catapult shots then
/// start their area effect.
/// </summary>
public class BaArrowManager : LgObject
{
    private const int POOL_SIZE = 20;
    /// <summary>
    /// Horizontal world units per second, which sets how long an arrow takes to reach its target.
    /// </summary>
    private const float ARROW_SPEED = 60.0f;
    private const float MIN_FLIGHT_TIME = 0.4f;
    private const float GRAVITY = 40.0f;
    private const float MAX_LIFETIME = 5.0f;

    // Per ArrowType, in enum order: the damage of a direct hit (on the castle for missiles).
    private static readonly float[] ARROW_DAMAGE = { 10f, 10f, 10f, 15f, 10f, 10f, 15f, 10f, 20f, 15f };

    public static BaArrowManager onlyInstance;

    private Stack<Arrow> availableArrows;
    private List<Arrow> activeArrows;
    private Arrow infernalSkull;
    private GameObject arrowOrigin;

    public BaArrowManager(string name) : base(name)
    {
        onlyInstance = this;
        availableArrows = new Stack<Arrow>();
        activeArrows = new List<Arrow>();
    }

    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }

    public void Start()
    {
        arrowOrigin = FindGameObject("ArrowOriginRef");
        GameObject protoArrow = FindGameObject("Arrow");
        BoxCollider arrowCollider = protoArrow.AddComponent<BoxCollider>();
        arrowCollider.isTrigger = true;
        // Unity raises trigger events only when one side has a Rigidbody; being kinematic, the
        // arrow is moved by Update alone.
        Rigidbody arrowBody = protoArrow.AddComponent<Rigidbody>();
        arrowBody.useGravity = false;
        arrowBody.isKinematic = true;
        protoArrow.AddComponent<BaCollider>();

        availableArrows.Push(new Arrow(protoArrow));
        for (int i = 1; i < POOL_SIZE; ++i)
        {
            availableArrows.Push(new Arrow((GameObject)GameObject.Instantiate(protoArrow)));
        }
    }

    /// <summary>
    /// A volley needs five arrows; a special weapon also needs ammunition.
    /// </summary>
    public static bool AvailableArrows(ArrowType type)
    {
        int needed = (type == ArrowType.VolleyOfArrows) ? 5 : 1;
        return onlyInstance.availableArrows.Count >= needed && BaArrowRechargeFsm.onlyInstance.CheckCountofWeapon(type);
    }

    /// <summary>
    /// Fires from ArrowOriginRef at a 0..1 viewport position, taken at the depth of the origin;
    /// seeker arrows go for the enemy nearest to it instead.
    /// </summary>
    public void FireArrow(ArrowType type, Vector2 screenPos)
    {
        if (availableArrows.Count == 0)
        {
            return;
        }
        Vector3 from = arrowOrigin.transform.position;
        Vector3 to = Camera.main.ViewportToWorldPoint(new Vector3(screenPos.x, screenPos.y, from.z - Camera.main.transform.position.z));
        BaCollider.ArrowTarget target = BaCollider.ArrowTarget.Enemy;
        ArrowData data = new ArrowData();
        data.DamageType = DamageType.Normal;
        switch (type)
        {
            case ArrowType.FlameArrows:
                data.DamageType = DamageType.Fire;
                break;
            case ArrowType.FrostArrows:
                data.DamageType = DamageType.Cold;
                data.Debuff = Debuffs.Slowed;
                break;
            case ArrowType.LightningArrows:
                // Lightning passes through enemy shields and every enemy on its way.
                data.DamageType = DamageType.Arcane;
                data.Debuff = Debuffs.Stunned;
                target = BaCollider.ArrowTarget.MultipleEnemy;
                break;
            case ArrowType.PoisonArrows:
                data.Debuff = Debuffs.Poisoned;
                break;
            case ArrowType.ExplosiveArrows:
                data.DamageType = DamageType.Explosive;
                break;
            case ArrowType.SeekerArrows:
                to = BaEnemySpawnerFsm.GetNearestEnemyPosition(to);
                break;
            case ArrowType.Catapult:
                data.KnockbackAmount = -1.5f;
                break;
        }
        Launch(availableArrows.Pop(), type, from, to, target, data);
        // Counted for the stage's accuracy bonus.
        ++BaStaticArgs.scoreArrowsFiredCurrentStage;
    }

    /// <summary>
    /// Throws a missile at the castle. The infernal skull is the fireball object that
    /// BaInfernalSkeletonFsm cloned, so a new cast restarts a skull still in flight.
    /// </summary>
    public void FireEnemyArrow(ArrowType type, Vector3 from, Vector3 to)
    {
        Arrow arrow;
        if (type == ArrowType.InfernalSkull)
        {
            if (infernalSkull == null || infernalSkull.gameObject != BaInfernalSkeletonFsm.infernalFireball)
            {
                BaInfernalSkeletonFsm.infernalFireball.AddComponent<BaCollider>();
                infernalSkull = new Arrow(BaInfernalSkeletonFsm.infernalFireball);
            }
            activeArrows.Remove(infernalSkull);
            arrow = infernalSkull;
        }
        else if (availableArrows.Count > 0)
        {
            arrow = availableArrows.Pop();
        }
        else
        {
            return;
        }
        Launch(arrow, type, from, to, BaCollider.ArrowTarget.Castle, new ArrowData());
    }

    /// <summary>
    /// Moves the arrows in flight, ends those that are done, then lets the area effects strike.
    /// </summary>
    public void Update(float deltaTime)
    {
        for (int i = activeArrows.Count - 1; i >= 0; --i)
        {
            Arrow arrow = activeArrows[i];
            Transform arrowTransform = arrow.gameObject.transform;
            arrow.lifetime += deltaTime;
            arrow.velocity.y -= GRAVITY * deltaTime;
            arrowTransform.position = arrowTransform.position + arrow.velocity * deltaTime;
            arrowTransform.rotation = Quaternion.LookRotation(arrow.velocity);

            // Flame and lightning pass through a mage's shield.
            bool blocked = arrow.collider.hitShieldSpell && arrow.type != ArrowType.FlameArrows && arrow.type != ArrowType.LightningArrows;
            bool landed = arrow.collider.hitPath || arrowTransform.position.y <= BaLevelFsm.GetPathHeight(arrowTransform.position);
            if (blocked || landed || arrow.collider.targetHit || arrow.lifetime > MAX_LIFETIME)
            {
                activeArrows.RemoveAt(i);
                EndFlight(arrow, blocked);
            }
        }
        BaAoEManager.Update(deltaTime);
    }

    private void Launch(Arrow arrow, ArrowType type, Vector3 from, Vector3 to, BaCollider.ArrowTarget target, ArrowData data)
    {
        // Aimed so that the arc under GRAVITY passes through the target after flightTime.
        float flightTime = Mathf.Max(MIN_FLIGHT_TIME, Mathf.Abs(to.x - from.x) / ARROW_SPEED);
        arrow.velocity = (to - from) * (1.0f / flightTime);
        arrow.velocity.y += 0.5f * GRAVITY * flightTime;
        arrow.type = type;
        arrow.lifetime = 0.0f;
        arrow.gameObject.transform.position = from;
        arrow.gameObject.SetActive(true);

        // Unity starts a reused arrow only once, so the flags BaCollider.Start clears are cleared
        // here.
        arrow.collider.hitPath = false;
        arrow.collider.hitShieldSpell = false;
        arrow.collider.targetHit = false;
        arrow.collider.potentialDamage = ARROW_DAMAGE[(int)type];
        arrow.collider.SetArrowTarget(target);
        arrow.collider.SetArrowData(data);

        BaParticlePoolFsm trail = GetTrailParticles(type);
        if (trail != null)
        {
            arrow.trail = trail.RequestTicket(arrow.gameObject.transform, Vector3.zero);
        }
        activeArrows.Add(arrow);
    }

    private void EndFlight(Arrow arrow, bool blocked)
    {
        Vector3 position = arrow.gameObject.transform.position;
        // A player's arrow that struck an enemy, body or shield, carries where it struck; counted
        // for the stage's accuracy.
        if (arrow.collider.arrowData.ImpactLocation.sqrMagnitude > 0.0f)
        {
            ++BaStaticArgs.scoreArrowHitsCurrentStage;
        }
        // A shield, the mage's or an enemy's (a strike the shield left without damage), deflects
        // the arrow.
        if (blocked || (arrow.collider.targetHit && arrow.collider.potentialDamage == 0.0f))
        {
            BaLevelFsm.arrowTingParticles.PlayParticleAtPosition(position);
        }
        else if (arrow.lifetime <= MAX_LIFETIME)
        {
            switch (arrow.type)
            {
                case ArrowType.ExplosiveArrows:
                    StartAreaOfEffect(AoEType.Explosion, position, 25.0f, 2.0f, 8.0f, 0.5f);
                    break;
                case ArrowType.Catapult:
                    StartAreaOfEffect(AoEType.Catapult, position, 40.0f, 3.0f, 12.0f, 0.5f);
                    break;
                case ArrowType.FlameArrows:
                    // The ground burns for the 8 seconds BaAoEFsm shows its flames.
                    StartAreaOfEffect(AoEType.Fire, position, 5.0f, 0.0f, 5.0f, 8.0f);
                    break;
                case ArrowType.InfernalSkull:
                    BaLevelFsm.infernalFireballParticles.PlayParticleAtPosition(position);
                    break;
            }
        }

        if (arrow.trail != null)
        {
            arrow.trail.ReturnTicket();
            arrow.trail = null;
        }
        arrow.gameObject.SetActive(false);
        if (arrow != infernalSkull)
        {
            availableArrows.Push(arrow);
        }
    }

    /// <summary>
    /// Fire is a lasting effect whose damage is per second; the others strike once.
    /// </summary>
    private static void StartAreaOfEffect(AoEType type, Vector3 position, float damage, float knockback, float maxDist, float duration)
    {
        AoEData data = new AoEData();
        data.ThisType = type;
        data.ThisPosition = position;
        data.ThisSize = new Vector2(maxDist * 2.0f, maxDist);
        data.ThisDamage = damage;
        data.ThisKnockback = knockback;
        data.ThisMaxDistForEffect = maxDist;
        data.ThisDuration = duration;
        new BaAoEFsm(type.ToString() + "Fsm", data, type != AoEType.Fire).Start();
    }

    private static BaParticlePoolFsm GetTrailParticles(ArrowType type)
    {
        switch (type)
        {
            case ArrowType.FlameArrows:
                return BaLevelFsm.fireArrowEffectParticles;
            case ArrowType.FrostArrows:
                return BaLevelFsm.iceArrowEffectParticles;
            case ArrowType.LightningArrows:
                return BaLevelFsm.lightningArrowEffectParticles;
            case ArrowType.PoisonArrows:
                return BaLevelFsm.poisonArrowEffectParticles;
            case ArrowType.ExplosiveArrows:
                return BaLevelFsm.explosiveArrowEffectParticles;
            case ArrowType.SeekerArrows:
                return BaLevelFsm.seekerArrowEffectParticles;
            case ArrowType.Catapult:
                return BaLevelFsm.boulderEffectParticles;
        }
        return null;
    }

    private class Arrow
    {
        public GameObject gameObject;
        public BaCollider collider;
        public ArrowType type;
        public Vector3 velocity;
        public float lifetime;
        public IParticleTicket trail;

        public Arrow(GameObject arrowObject)
        {
            gameObject = arrowObject;
            collider = arrowObject.GetComponent<BaCollider>();
            gameObject.SetActive(false);
        }
    }
}
