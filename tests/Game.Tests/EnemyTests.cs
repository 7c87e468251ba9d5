// The enemy rules: walking to the wall, castle damage, resistances, debuffs, knockback, death and the
// return to the pool.
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Stage 1 with the spawner held back as the tutorial holds it, then one soldier (a hammer skeleton) sent out.
    /// </summary>
    internal static BaEnemyFsm SpawnHammer(float spawnX)
    {
        // spawnX is the spawn position handed to StageTests.StartLevel: 30 and 40 let the skeleton
        // reach the wall within the frame limits used here, and 200 keeps it away from the wall.
        StageTests.StartLevel(1, spawnX);
        Assert.True(GameHarness.RunUntil(() => StageTests.InState(BaEnemySpawnerFsm.onlyInstance, "WaitingState"), 10));
        // Manual mode is switched on only after the spawner reaches WaitingState, so the single
        // manual spawn is the only enemy, as the count of 1 confirms.
        BaEnemySpawnerFsm.SetManualSpawnModeTut(true);
        BaEnemySpawnerFsm.ManuallySpawnEnemyTut();
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() == 1, 30));
        // With exactly one enemy spawned, the first active enemy is the hammer skeleton.
        return BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies()[0];
    }

    /// <summary>
    /// An arrow strike as BaCollider reports it to the enemy's collider.
    /// </summary>
    internal static void Hit(BaEnemyFsm enemy, float damage, DamageType type, Debuffs debuff)
    {
        ArrowData data = new ArrowData();
        data.DamageType = type;
        data.Debuff = debuff;
        // The hit goes in through the enemy's BaCollisionMessageHandler, the entry an arrow strike
        // uses, so damage types and debuffs are applied by the enemy's own rules.
        enemy.MyGameObject.GetComponent<BaCollisionMessageHandler>().SetHitByArrow(damage, data);
    }

    /// <summary>
    /// An enemy of a type the stage does not pool, made and sent out as EnemyPool.FillPool and Spawn do.
    /// </summary>
    static T SpawnOwn<T>(string kind) where T : BaEnemyFsm, new()
    {
        T enemy = new T();
        // The first child of the kind + "SkeletonParent" object is used as the body, so the scene
        // must hold that parent with at least one child.
        enemy.Start(GameObject.Find(kind + "SkeletonParent").transform.GetChild(0).gameObject);
        enemy.Spawn();
        return enemy;
    }

    [Fact]
    public void HammerSkeletonBattersTheCastleFromTheWallAndDiesBackIntoItsPool()
    {
        BaEnemyFsm hammer = SpawnHammer(30f);
        BaDataGameInfo.Start("Guest");
        // The kill count is read before the kill, because saved data carries over from earlier
        // tests in the same run.
        int killed = BaDataGameInfo.SkeletonsKilled;
        BaDataGameInfo.Stop();

        Assert.True(GameHarness.RunUntil(() => BaMainGameFsm.castleHealth < 100f, 300));
        // The first blow must take castle health from 100 to exactly 95, and by then the skeleton
        // must stand between x 15 and 22, at the wall.
        Assert.Equal(95f, BaMainGameFsm.castleHealth);
        Assert.InRange(hammer.MyGameObject.transform.position.x, 15f, 22f);

        // A 30-point hit kills it. The checks below expect the kill counted in saved data and in
        // the stage score, the renderer hidden and the body parked at its pool's origin.
        Hit(hammer, 30f, DamageType.Normal, Debuffs.None);
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() == 0, 60));
        BaDataGameInfo.Start("Guest");
        Assert.Equal(killed + 1, BaDataGameInfo.SkeletonsKilled);
        BaDataGameInfo.Stop();
        Assert.Equal(1, BaStaticArgs.scoreEnemiesKilledCurrentStage);
        Assert.False(hammer.MyGameObject.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.Equal(Vector3.zero, hammer.MyGameObject.transform.localPosition);
    }

    [Theory]
    [InlineData(DamageType.Fire, 20f)]
    [InlineData(DamageType.Cold, 5f)]
    [InlineData(DamageType.Normal, 10f)]
    public void VikingTakesDoubleFireAndHalfColdAndIsNeverSlowed(DamageType type, float damage)
    {
        StageTests.StartLevel(1, 200f);
        BaVikingSkeletonFsm viking = SpawnOwn<BaVikingSkeletonFsm>("Viking");

        Hit(viking, 10f, type, Debuffs.Slowed);

        // Each row's 10-point hit is scaled by type: fire doubled to 20, cold halved to 5, normal
        // kept at 10, all from a health of 80.
        Assert.Equal(80f - damage, viking.Health);
        // The Slowed debuff sent with every hit must never be recorded on the viking.
        Assert.Empty(viking.MyDebuffs);
    }

    [Fact]
    public void PoisonOutlastsRegenerationAndSlowHoldsThreeTenthsSpeedForEightSeconds()
    {
        BaEnemyFsm hammer = SpawnHammer(200f);
        BaVikingSkeletonFsm viking = SpawnOwn<BaVikingSkeletonFsm>("Viking");

        // Zero-damage hits apply only the debuffs; two frames let them take hold.
        Hit(viking, 0f, DamageType.Normal, Debuffs.Poisoned);
        Hit(hammer, 0f, DamageType.Cold, Debuffs.Slowed);
        GameHarness.Frames(2);

        Assert.DoesNotContain(Buffs.Regeneration, viking.MyBuffs);
        // A slowed hammer moves at 0.3 of its base 2.75, which is 0.825, checked to three places.
        Assert.Equal(2.75f * 0.3f, hammer.Speed, 3);
        // After 9 x 30 frames the slow must have worn off, with full speed back and no debuffs
        // left.
        GameHarness.Frames(9 * 30);
        Assert.Equal(2.75f, hammer.Speed);
        Assert.Empty(hammer.MyDebuffs);
        // Four more seconds' worth of frames, and 4.17 x 12 is about 50, so the poison must bring
        // the viking from 80 to about 30 despite its regeneration.
        GameHarness.Frames(4 * 30);
        // About 4.17 a second for 12 seconds.
        Assert.InRange(viking.Health, 29.5f, 30.5f);
        Assert.Empty(viking.MyDebuffs);
    }

    [Fact]
    public void KnockbackFadesByATenthATickAndStopsShortOfTheCastleDoor()
    {
        BaEnemyFsm hammer = SpawnHammer(40f);
        float x = hammer.MyGameObject.transform.position.x;

        // Away from the castle: 2 x (0.9 + 0.81 + ...) until under 0.1, about 17.
        hammer.HandleDirectTargetKnockback(-2f);
        // knockbackAmount shrinks each tick, and the loop ends once its size is under 0.1.
        Assert.True(GameHarness.RunUntil(() => Mathf.Abs(hammer.knockbackAmount) < 0.1f, 90));
        // Summing 2 x 0.9^n for n from 1 to 28 gives 18 x (1 - 0.9^28), about 17.06, the distance
        // pushed back.
        Assert.InRange(hammer.MyGameObject.transform.position.x - x, 16.8f, 17.3f);

        // A push of 10 toward the castle would carry the skeleton well past the wall, but it must
        // stop between x 21.8 and 22.
        hammer.HandleDirectTargetKnockback(10f);
        Assert.True(GameHarness.RunUntil(() => Mathf.Abs(hammer.knockbackAmount) < 0.1f, 90));
        Assert.InRange(hammer.MyGameObject.transform.position.x, 21.8f, 22f);
    }

    [Fact]
    public void SkeletonReusedFromThePoolStillSuffersItsDebuffs()
    {
        BaEnemyFsm hammer = SpawnHammer(200f);
        Hit(hammer, 30f, DamageType.Normal, Debuffs.None);
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() == 0, 60));

        BaEnemySpawnerFsm.ManuallySpawnEnemyTut();
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() > 0, 30));
        // The manual spawn must reuse the same pooled object that just died, not make a new one.
        Assert.Same(hammer, BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies()[0]);
        Hit(hammer, 0f, DamageType.Normal, Debuffs.Poisoned);
        GameHarness.Frames(60);

        // Poison on the reused skeleton must still drain health, leaving it between 20 and 23
        // after 60 frames.
        Assert.InRange(hammer.Health, 20f, 23f);
    }

    [Fact]
    public void SkeletonThatDiedPoisonedShowsThePoisonCloudAgainWhenReusedAndPoisoned()
    {
        BaEnemyFsm hammer = SpawnHammer(200f);
        // The skeleton dies with the poison still on it, so its reuse starts from a poisoned
        // death.
        Hit(hammer, 0f, DamageType.Normal, Debuffs.Poisoned);
        Hit(hammer, 30f, DamageType.Normal, Debuffs.None);
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() == 0, 60));

        BaEnemySpawnerFsm.ManuallySpawnEnemyTut();
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() > 0, 30));
        Assert.Same(hammer, BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies()[0]);
        Hit(hammer, 0f, DamageType.Normal, Debuffs.Poisoned);
        GameHarness.Frames(2);

        // The poison pool's particle rides above the skeleton, playing.
        Assert.Contains(hammer.MyGameObject.GetComponentsInChildren<ParticleSystem>(), ps => ps.IsAlive(false));
    }

    [Fact]
    public void SkeletonKilledDuringItsHitFlinchDiesInsteadOfWalkingOn()
    {
        BaEnemyFsm hammer = SpawnHammer(200f);
        // A flinch a frame long: it ends in the frame after the killing blow, before the swap to dying is made.
        hammer.MyAnimatedGameObject.GetComponent<Animation>()["Hit0"].length = 0.01f;

        // The first hit starts the flinch; the second, one frame later, brings the damage to 30
        // and must still end in death and the return to the pool.
        Hit(hammer, 10f, DamageType.Normal, Debuffs.None);
        GameHarness.Frames(1);
        Hit(hammer, 20f, DamageType.Normal, Debuffs.None);

        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() == 0, 60));
    }

    [Fact]
    public void ShieldBearerGoesBackToItsPoolWhenItDies()
    {
        StageTests.StartLevel(1, 200f);
        BaShieldBearerSkeletonFsm bearer = SpawnOwn<BaShieldBearerSkeletonFsm>("ShieldBearer");
        GameHarness.Frames(2);

        // AoE damage of 100 goes through a path other than the arrow hit, and 45 frames give the
        // death time to finish.
        bearer.HandleAoEDamage(100f, new AoEData());
        GameHarness.Frames(45);

        // EnemyPool.Push parks the dead enemy at its pool object.
        Assert.Equal("ShieldBearerSkeletonParent", bearer.MyGameObject.transform.parent.name);
        Assert.Equal(Vector3.zero, bearer.MyGameObject.transform.localPosition);
    }
}
