/*
 * Checks the game's start-up through GameHarness: the game is booted once per run, then scenes are
 * loaded with LgCore.LoadLevel or GameHarness.LoadScene. After such a load, the scene's
 * BaLgCoreLoader is disabled whenever the test must not get a scene FSM. Frames are driven with
 * Frames or RunUntil, and private fields (sceneFsm, secondsFromEpochWhenPaused) are read or set by
 * reflection. Shared state such as CorePersistentFsm, screen size and the upgrade's build phase
 * and start time is put back before a test ends, because later tests run in the same booted game.
 */
using System;
using System.Linq;
using System.Reflection;
using EvbeNia;
using EvbeNia.FsmManagement;
using iGUI;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// A persistent FSM still loading.
    /// </summary>
    class Loading : LgPersistentFsm
    {
        public Loading() : base("Loading")
        {
        }

        public override bool IsInitialized()
        {
            // Always reporting false holds back any loader waiting on CorePersistentFsm for as
            // long as this FSM is installed there.
            return false;
        }
    }

    [Fact]
    public void PersistentFsmBootsThroughTheLandevoSessionAndTracking()
    {
        GameHarness.Boot();
        Assert.True(LgCore.CorePersistentFsm.IsInitialized());
        // Sessions and Events are what GameHarness.Server recorded during Boot, and the event
        // check passes for any entry containing the name.
        Assert.NotEmpty(GameHarness.Server.Sessions);
        Assert.Contains(GameHarness.Server.Events, e => e.Contains("FinishedLoadingGame"));
        // The additive scenes' assets outlive every later scene.
        LgCore.LoadLevel("Splash");
        // Disabling the Splash loader right after the load keeps it from making a scene FSM on a
        // later frame, so only the objects kept from boot are left to check.
        GameObject.Find("Splash").GetComponent<BaLgCoreLoader>().enabled = false;
        Assert.NotNull(GameObject.Find("moPlayerIcons"));
        Assert.NotNull(GameObject.Find("PersistentAssets"));
    }

    /// <summary>
    /// The loader waits for the persistent FSM, then makes "Ba" + scene + "Fsm", or the FSM the scene names.
    /// </summary>
    [Theory]
    [InlineData("InitialLoadingScreen", "")]
    [InlineData("Splash", "BaInitialLoadingScreenFsm")]
    public void SceneLoaderStartsTheSceneFsmOnceThePersistentFsmIsReady(string scene, string sceneFsmName)
    {
        GameHarness.Boot();
        GameHarness.LoadScene(scene);
        BaLgCoreLoader loader = GameObject.Find(scene).GetComponent<BaLgCoreLoader>();
        // An empty name makes the loader build "Ba" + "InitialLoadingScreen" + "Fsm", which is the
        // same type the Splash row names outright, so both rows expect a
        // BaInitialLoadingScreenFsm.
        loader.SceneFsmName = sceneFsmName;
        LgPersistentFsm game = LgCore.CorePersistentFsm;
        Loading loading = new Loading();
        // With an FSM installed that never reports ready, three frames later the loader must still
        // be enabled and waiting.
        LgCore.CorePersistentFsm = loading;
        GameHarness.Frames(3);
        Assert.True(loader.enabled);
        // The real persistent FSM goes back before the loading one is destroyed, so
        // CorePersistentFsm never refers to a destroyed FSM while frames run.
        LgCore.CorePersistentFsm = game;
        loading.Destroy();
        GameHarness.Frames(3);

        // sceneFsm is private, so it is read by reflection; once made, it is expected to be
        // registered with LgFsmManager and already in a state whose name ends in AccountSyncState.
        LgFsm fsm = (LgFsm)typeof(BaLgCoreLoader).GetField("sceneFsm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loader);
        Assert.False(loader.enabled);
        Assert.IsType<BaInitialLoadingScreenFsm>(fsm);
        Assert.True(LgFsmManager.onlyInstance.IsListener(fsm));
        Assert.EndsWith("AccountSyncState", fsm.GetCurrentStateName());
    }

    [Theory]
    [InlineData(1280, 800, 1.2196f)] // diagonal 1509 / 932 = 1.62, less 0.4
    [InlineData(800, 480, 1f)] // 1.00 less 0.4 is raised to 1
    [InlineData(480, 320, 0.619f)] // under 0.9: kept
    public void EachSceneScalesTheGuiByTheScreenDiagonal(int width, int height, float scale)
    {
        GameHarness.Boot();
        // The screen size is set before the scene loads, so the scene's dpiScale is worked out
        // from this size.
        EngineHost.SetScreen(width, height);
        try
        {
            iGUIRoot root = GameHarness.LoadScene("Splash");
            GameObject.Find("Splash").GetComponent<BaLgCoreLoader>().enabled = false;
            Assert.Equal(scale, root.dpiScale, 3);
        }
        finally
        {
            // The finally block restores the 1280 x 800 screen that every GameTest starts from and
            // calls GuiDynamicRes again, so a failed assertion does not leave this row's scale to
            // later tests.
            EngineHost.SetScreen(1280, 800);
            BaLgCoreLoader.GuiDynamicRes();
        }
    }

    [Fact]
    public void PauseSetsLocalNotificationsAndAShortPauseChecksLoyalty()
    {
        GameHarness.Boot();
        // The saved data is prepared with the tutorial unfinished and the last visit yesterday
        // with a streak of two; each block is bracketed by Start and Stop for the Guest record.
        BaStaticArgs.ShowTutorial = true;
        BaDataPlayer.Start("Guest");
        BaDataPlayer.HasCompletedTutorial = false;
        BaDataPlayer.Stop();
        BaDataLoyalty.Start("Guest");
        BaDataLoyalty.lastVisit = DateTime.Today.AddDays(-1).ToShortDateString();
        BaDataLoyalty.visitStreak = 2;
        BaDataLoyalty.prizeClaimed = true;
        BaDataLoyalty.Stop();
        BaDataUpgrade.Start(0);
        // The upgrade's phase and start time are saved here so they can be restored after the
        // pause, since the same data is used by later tests.
        int phase = BaDataUpgrade.BuildPhase;
        double started = BaDataUpgrade.BuildStartTime;
        string upgrade = BaDataUpgrade.DisplayName;
        // An upgrade marked as building from now gives the pause a build-finished notice to
        // schedule.
        BaDataUpgrade.BuildPhase = BaDataUpgrade.BUILDING;
        BaDataUpgrade.BuildStartTime = LgBaseClass.GetSecondsFromEpoch();
        BaDataUpgrade.Stop();
        string level = Application.loadedLevelName;

        // The before and paused counts split the list into notices added by the pause and notices
        // added by DoOnApplicationQuit; set is a copy taken before resuming.
        int before = EtceteraAndroid.notifications.Count;
        EngineHost.Pause(true);
        int paused = EtceteraAndroid.notifications.Count;
        LgCore.CorePersistentFsm.DoOnApplicationQuit();
        var set = EtceteraAndroid.notifications.ToList();
        EngineHost.Pause(false);

        BaDataUpgrade.Start(0);
        BaDataUpgrade.BuildPhase = phase;
        BaDataUpgrade.BuildStartTime = started;
        BaDataUpgrade.Stop();
        // Both slices must hold all four notices; the three delays are 42, 168 and 4 hours
        // (151200000, 604800000 and 14400000 milliseconds divided by 3600000).
        foreach (var scheduled in new[] { set.Skip(before).Take(paused - before), set.Skip(paused) })
        {
            Assert.Contains(scheduled, n => n.millisecondsUntilDisplay == 151200000);
            Assert.Contains(scheduled, n => n.millisecondsUntilDisplay == 604800000);
            Assert.Contains(scheduled, n => n.millisecondsUntilDisplay == 14400000);
            Assert.Contains(scheduled, n => n.message == upgrade + " has finished building!");
        }
        // Resuming cleared them.
        Assert.Empty(EtceteraAndroid.notifications);
        // A short pause leaves the loaded level as it was.
        Assert.Equal(level, Application.loadedLevelName);
        BaDataLoyalty.Start("Guest");
        // A visit yesterday with a streak of two becomes a streak of three dated today.
        Assert.Equal(3, BaDataLoyalty.visitStreak);
        Assert.Equal(DateTime.Today.ToShortDateString(), BaDataLoyalty.lastVisit);
        BaDataLoyalty.Stop();
    }

    [Fact]
    public void ResumeAfterMoreThanFourHoursReloadsThroughTheInitialLoadingScreen()
    {
        GameHarness.Boot();
        LgCore.LoadLevel("Splash");
        GameObject.Find("Splash").GetComponent<BaLgCoreLoader>().enabled = false;
        EngineHost.Pause(true);
        // The pause time is moved 14401 seconds into the past, one second over 4 x 3600, so
        // resuming counts as more than four hours away.
        typeof(BaPersistentFsm).GetField("secondsFromEpochWhenPaused", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(BaPersistentFsm.onlyInstance, LgBaseClass.GetSecondsFromEpoch() - 14401);
        EngineHost.Pause(false);
        Assert.Equal("InitialLoadingScreen", Application.loadedLevelName);
        // The scene itself is SceneLoaderStartsTheSceneFsmOnceThePersistentFsmIsReady's.
        GameObject.Find("InitialLoadingScreen").GetComponent<BaLgCoreLoader>().enabled = false;
    }
}
