// The player's weapons fired by a tap, area effects, and what an arrow strikes by the name of
// what it meets.
using System;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    /// <summary>
    /// A tap where the world point, at the arrows' depth, shows on the screen (the main camera looks along +z with
    /// Unity's 60 degree field of view).
    /// </summary>
    static void TapAt(Vector3 target)
    {
        Vector3 camera = Camera.main.transform.position;
        float halfHeight = (target.z - camera.z) * (float)Math.Tan(Math.PI / 6);
        float halfWidth = halfHeight * Screen.width / Screen.height;
        Vector2 pixel = new Vector2((0.5f + (target.x - camera.x) / (2 * halfWidth)) * Screen.width,
            (0.5f + (target.y - camera.y) / (2 * halfHeight)) * Screen.height);
        EngineHost.SetTouches(pixel);
        GameHarness.Frames(1);
        EngineHost.SetTouches();
        GameHarness.Frames(1);
    }

    /// <summary>
    /// A hammer skeleton stunned in place at x 30, and the middle of its body.
    /// </summary>
    static Vector3 StunnedHammer(out BaEnemyFsm hammer)
    {
        hammer = EnemyTests.SpawnHammer(30f);
        EnemyTests.Hit(hammer, 0f, DamageType.Normal, Debuffs.Stunned);
        return hammer.MyGameObject.transform.position + new Vector3(0.35f, 4.25f, 0f);
    }

    [Fact]
    public void TapFiresAnArrowThatStrikesTheSkeletonAimedAtAndMustRecharge()
    {
        BaEnemyFsm hammer;
        Vector3 target = StunnedHammer(out hammer);

        TapAt(target);
        TapAt(target);

        Assert.Equal(1, BaStaticArgs.scoreArrowsFiredCurrentStage);
        Assert.True(GameHarness.RunUntil(() => hammer.Health < 30f, 30));
        Assert.Equal(20f, hammer.Health);
        TapAt(target);
        Assert.Equal(2, BaStaticArgs.scoreArrowsFiredCurrentStage);
    }

    [Fact]
    public void ArrowThatStrikesCountsAsAHitForTheStagesAccuracy()
    {
        BaEnemyFsm hammer;
        Vector3 target = StunnedHammer(out hammer);

        TapAt(target);
        Assert.True(GameHarness.RunUntil(() => hammer.Health < 30f, 30));
        BaLevelFsm.DamageCastle(150f);
        GameHarness.Frames(2);

        Assert.Equal(100, BaStaticArgs.scoreAccuracyPercentage);
    }

    [Fact]
    public void ExplosiveArrowThatStrikesOneOfAGroupBlastsTheOthersInReach()
    {
        StageTests.SetConsumable("504", 1);
        BaEnemyFsm hammer;
        Vector3 target = StunnedHammer(out hammer);
        Assert.True(GameHarness.RunUntil(() => StageTests.InState(BaEnemySpawnerFsm.onlyInstance, "WaitingState"), 30));
        BaEnemySpawnerFsm.ManuallySpawnEnemyTut();
        Assert.True(GameHarness.RunUntil(() => BaEnemySpawnerFsm.GetSpawnCount() == 2, 30));
        EnemyTests.Hit(BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies()[1], 0f, DamageType.Normal, Debuffs.Stunned);
        BaPlayerFsm.SetCurrentWeaponType(ArrowType.ExplosiveArrows);

        TapAt(target);
        GameHarness.Frames(30);

        // Each of the two hammers of 30 took the blast of 25, the one struck also the arrow's 10.
        Assert.All(BaEnemySpawnerFsm.onlyInstance.GetActiveEnemies(), e => Assert.True(e.Health <= 5f));
    }

    [Theory]
    [InlineData(ArrowType.VolleyOfArrows, 1, "558", 5, 1)]
    [InlineData(ArrowType.FlameArrows, 6, "498", 1, 0)]
    public void SpecialWeaponSpendsItsAmmunitionAndTheHudFallsBackToBasicArrows(ArrowType weapon, int slot, string consumable, int arrows, int stored)
    {
        StageTests.SetConsumable(consumable, 1);
        StageTests.StartLevel(1, 200f);
        GameHarness.Click(LgiGUIManager.GetElement<iGUIImage>("img_Weapon" + slot));
        Assert.Equal(weapon, BaPlayerFsm.GetCurrentWeaponType());

        TapAt(new Vector3(30f, 5f, 0f));
        GameHarness.Frames(15);

        Assert.Equal(arrows, BaStaticArgs.scoreArrowsFiredCurrentStage);
        Assert.Equal("0", LgiGUIManager.GetElement<iGUILabel>("lbl_WeaponCount" + slot).label.text);
        Assert.Equal(ArrowType.BasicArrows, BaPlayerFsm.GetCurrentWeaponType());
        // Only a flame shot is taken off the saved count at once; the others are saved at the stage's end.
        BaDataConsumables.Start(consumable);
        Assert.Equal(stored, BaDataConsumables.Count);
        BaDataConsumables.Stop();
    }

    [Fact]
    public void BlastsStrikeOnlyEnemiesInReachAndFireBurnsUntilItDiesDown()
    {
        BaEnemyFsm hammer = EnemyTests.SpawnHammer(200f);
        float x = hammer.MyGameObject.transform.position.x;

        Effect(AoEType.Explosion, x - 5f, 25f, 2f, 0.5f);
        Effect(AoEType.Explosion, x - 20f, 25f, 2f, 0.5f);
        GameHarness.Frames(30);

        Assert.Equal(5f, hammer.Health);
        // Beyond the epicentre, so thrown away from the castle.
        Assert.True(hammer.MyGameObject.transform.position.x > x + 10f);
        Assert.Null(GameObject.Find("Explosion : AreaOfEffect"));

        Effect(AoEType.Fire, hammer.MyGameObject.transform.position.x, 3f, 0f, 1f);
        GameHarness.Frames(60);
        Assert.InRange(hammer.Health, 1.5f, 2.1f);
        Assert.Null(GameObject.Find("Fire : AreaOfEffect"));
    }

    /// <summary>
    /// An area effect as BaArrowManager starts one where a shot lands; fire lasts and burns damage a second.
    /// </summary>
    static void Effect(AoEType type, float x, float damage, float knockback, float duration)
    {
        AoEData data = new AoEData();
        data.ThisType = type;
        data.ThisPosition = new Vector3(x, 0f, 0f);
        data.ThisSize = new Vector2(16f, 8f);
        data.ThisDamage = damage;
        data.ThisKnockback = knockback;
        data.ThisMaxDistForEffect = 8f;
        data.ThisDuration = duration;
        new BaAoEFsm(type + "Fsm", data, type != AoEType.Fire).Start();
    }

    [Fact]
    public void MissileThatReachesTheWallDamagesTheCastle()
    {
        StageTests.StartLevel(1, 200f);

        BaArrowManager.onlyInstance.FireEnemyArrow(ArrowType.BasicArrows, new Vector3(40f, 5f, 0f), BaLevelFsm.CastleWallPos);

        Assert.True(GameHarness.RunUntil(() => BaMainGameFsm.castleHealth < 100f, 60));
        Assert.Equal(90f, BaMainGameFsm.castleHealth);
        Assert.Equal(1, BaStaticArgs.CastleHitsTakenThisStage);
    }

    [Theory]
    [InlineData(ArrowType.BasicArrows, true)]
    [InlineData(ArrowType.FlameArrows, false)]
    public void MageShieldStopsArrowsButNotFlame(ArrowType weapon, bool stopped)
    {
        StageTests.SetConsumable("498", 1);
        BaEnemyFsm hammer;
        Vector3 target = StunnedHammer(out hammer);
        BaLevelFsm.SpawnShield();
        BaPlayerFsm.SetCurrentWeaponType(weapon);
        GameHarness.Frames(1);

        TapAt(target);
        GameHarness.Frames(30);

        Assert.Equal(stopped, hammer.Health == 30f);
    }

    [Fact]
    public void EnemyShieldTakesTheArrowAndCancelsItsDamageAndFrost()
    {
        StageTests.SetConsumable("502", 1);
        BaEnemyFsm hammer;
        Vector3 target = StunnedHammer(out hammer);
        // A shield box named as BaShieldBearerSkeletonFsm names its own, held in front of the skeleton.
        GameObject shield = StageTests.Place("EnemyShield", 25f, 5f);
        shield.AddComponent<BoxCollider>().size = new Vector3(1f, 10f, 20f);
        float damage = -1f;
        ArrowData data = null;
        shield.AddComponent<BaCollisionMessageHandler>().HitByArrow += (d, a) => { damage = d; data = a; };
        BaPlayerFsm.SetCurrentWeaponType(ArrowType.FrostArrows);

        TapAt(target);
        GameHarness.Frames(30);

        Assert.Equal(0f, damage);
        Assert.Equal(Debuffs.None, data.Debuff);
        Assert.Equal(30f, hammer.Health);
        Assert.Empty(hammer.MyDebuffs);
    }
}
