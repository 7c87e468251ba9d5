/*
 * Checks how LgRuntimeVars keeps the game's data tree in PlayerPrefs. A save writes the tree and a
 * backup copy, the backup is refreshed only on a timer and can be restored, and loading a tree of
 * an older version calls the core persistent FSM's UpdateVarsCallback once for each version step.
 * LgParamsArray's name==value~~ text form is checked on its own. The debug manager's cheat flag
 * must survive a scene load and a new instance. Private fields are set through reflection, and
 * finally blocks put them back so later tests see the booted game unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EvbeNia;
using EvbeNia.DataManagement;
using EvbeNia.FsmManagement;
using UnityEngine;
using Xunit;

public class RuntimeVarsTests : GameTest
{
    /// <summary>
    /// Stands in for the persistent FSM to record the version steps the runtime vars ask it for.
    /// </summary>
    class Updater : LgPersistentFsm
    {
        /// <summary>
        /// One "from&gt;to" entry per callback, in call order.
        /// </summary>
        public List<string> Steps = new List<string>();

        public Updater() : base("Updater")
        {
        }

        public override void UpdateVarsCallback(string fromVersion, string toVersion)
        {
            Steps.Add(fromVersion + ">" + toVersion);
        }

        public override bool IsInitialized()
        {
            return true;
        }
    }

    [Fact]
    public void SavingTheGameInfoWritesTheRuntimeTreeAndItsBackupToPlayerPrefs()
    {
        GameHarness.Boot();
        SetGold(4321);
        BaPersistentFsm.onlyInstance.EventTrackingParams.SetParamInt("PlayCount", 7);
        // With no stored timestamp, this save also writes the backup.
        PlayerPrefs.DeleteKey("LgRuntimeVars_backup_timestamp");

        BaPersistentFsm.SaveBesiegedInfo();

        string saved = PlayerPrefs.GetString("LgRuntimeVars");
        Assert.Contains("4321", saved);
        // Event tracking parameters are stored in the tree in their name==value~~ form.
        Assert.Contains("PlayCount==7~~", saved);
        Assert.Equal(saved, PlayerPrefs.GetString("LgRuntimeVars_backup"));
        // The harness writes PlayerPrefs to a JSON file in its folder, so the gold reaches disk as
        // well.
        Assert.Contains("4321", File.ReadAllText(Path.Combine(GameHarness.PlayerPrefsFolder, "PlayerPrefs.json")));
    }

    [Fact]
    public void TheBackupIsRefreshedOnlyEveryFiveMinutesAndCanBeRestored()
    {
        GameHarness.Boot();
        // A timestamp of 0.0 lies far in the past, so the first save refreshes the backup (gold
        // 100); the second, moments later, leaves the backup as it was.
        PlayerPrefs.SetString("LgRuntimeVars_backup_timestamp", "0.0");
        SetGold(100);
        LgRuntimeVars.SaveRuntimeTree();
        SetGold(5);
        LgRuntimeVars.SaveRuntimeTree();

        // After restoring and reloading, the gold reads 100 from the backup and not the 5 that was
        // saved last.
        LgRuntimeVars.RestoreBackup();
        LgRuntimeVars.ReLoadRuntimeTree();
        Assert.Equal(100, Gold());
    }

    [Fact]
    public void LoadingAnOlderTreeStepsThroughEveryVersionAndSavesAllButTheIgnoredBranch()
    {
        GameHarness.Boot();
        // The singleton and its version list are private, so both are reached through reflection.
        object vars = typeof(LgRuntimeVars).GetField("OnlyInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        FieldInfo versions = typeof(LgRuntimeVars).GetField("VersionArray", BindingFlags.NonPublic | BindingFlags.Instance);
        // The live tree is kept as text so the finally block can load it back.
        string current = LgRuntimeVars.SerializeRuntime();
        LgPersistentFsm game = LgCore.CorePersistentFsm;
        Updater updater = new Updater();
        // With three versions, a tree saved at 0.8 needs two steps: 0.8 to 0.9, then 0.9 to 1.0.
        versions.SetValue(vars, new[] { "0.8", "0.9", "1.0" });
        LgCore.CorePersistentFsm = updater;
        try
        {
            // The tree holds only a player with 77 gold and a BaDataResources branch; it has no
            // BaDataLoyalty records.
            LgRuntimeVars.LoadRuntimeTree("{\"RuntimeVars\":{\"BaDataPlayer\":[{\"Name\":\"Guest\",\"Gold\":77}]," +
                "\"BaDataResources\":[{\"Name\":\"Cache\"}]},\"Version\":\"0.8\",\"LastMod\":0}");

            Assert.Equal(new[] { "0.8>0.9", "0.9>1.0" }, updater.Steps);
            Assert.Equal("1.0", LgRuntimeVars.GetCurrentVersion());
            Assert.Equal(77, Gold());
            Assert.Equal(0, BaDataLoyalty.GetObjectCount());
            string saved = PlayerPrefs.GetString("LgRuntimeVars");
            Assert.Contains("\"1.0\"", saved);
            // Loyalty has no objects, yet its branch is written, while the resources branch stays
            // in memory but is left out of the saved text.
            Assert.Contains("BaDataLoyalty", saved);
            Assert.DoesNotContain("Cache", saved);
            Assert.Contains("Cache", LgRuntimeVars.SerializeRuntime());
        }
        finally
        {
            // Puts back the game's version list and FSM before reloading the original tree, then
            // destroys the updater.
            versions.SetValue(vars, BaPersistentFsm.GAME_VERSION_ARRAY);
            LgCore.CorePersistentFsm = game;
            LgRuntimeVars.LoadRuntimeTree(current);
            updater.Destroy();
        }
    }

    [Fact]
    public void ParamsArraySerialisesNameValuePairsAndMergesThemBack()
    {
        LgParamsArray written = new LgParamsArray();
        written.SetParamInt("PlayCount", 7);
        written.SetParamBool("bCheatsEnabled", true);
        Assert.Equal("PlayCount==7~~bCheatsEnabled==True~~", written.Serialize());

        LgParamsArray read = new LgParamsArray();
        read.SetParam("Kept", "1");
        // Deserialize merges into what is already there: Kept survives. An entry with no value, or
        // with a second separator, reads as an empty string.
        read.Deserialize(written.Serialize() + "Empty==~~Broken==a==b~~");
        Assert.Equal(7, read.GetParamInt("PlayCount", 0));
        Assert.True(read.GetParamBool("bCheatsEnabled", false));
        Assert.Equal("1", read.GetParam("Kept", null));
        Assert.Equal(string.Empty, read.GetParam("Empty", null));
        Assert.Equal(string.Empty, read.GetParam("Broken", null));
        // A missing name returns the default, and the test expects IsParam to report the name
        // afterwards.
        Assert.Equal(5, read.GetParamInt("Missing", 5));
        Assert.True(read.IsParam("Missing"));
    }

    [Fact]
    public void DebugManagerKeepsItsCheatFlagInLgCoreRuntimeDataAcrossScenesAndStarts()
    {
        GameHarness.Boot();
        LgDebugManager running = LgDebugManager.onlyInstance;
        FieldInfo cheats = typeof(LgDebugManager).GetField("bCheatsEnabled", BindingFlags.NonPublic | BindingFlags.Instance);
        // The flag is private, so it is set through reflection on the running manager.
        cheats.SetValue(running, true);
        try
        {
            // Loading a scene saves the runtime tree, since the flag shows up in PlayerPrefs
            // straight after.
            LgCore.LoadLevel("RuntimeVarsTestScene");
            GameObject.Find("RuntimeVarsTestScene").GetComponent<BaLgCoreLoader>().enabled = false;
            Assert.Contains("bCheatsEnabled==True~~", PlayerPrefs.GetString("LgRuntimeVars"));

            LgRuntimeVars.ReLoadRuntimeTree();
            // A new manager built after the reload reads the flag back from the tree.
            LgDebugManager.onlyInstance = null;
            new LgDebugManager();
            Assert.True(LgDebugManager.IsCheatsEnabled());
        }
        finally
        {
            // Returns the booted manager with cheats off and runs its unload hook.
            LgDebugManager.onlyInstance = running;
            cheats.SetValue(running, false);
            running.DoOnApplicationUnloadScene();
        }
    }

    /// <summary>
    /// Each access opens the Guest player record and closes it again.
    /// </summary>
    static void SetGold(int gold)
    {
        BaDataPlayer.Start("Guest");
        BaDataPlayer.Gold = gold;
        BaDataPlayer.Stop();
    }

    static int Gold()
    {
        BaDataPlayer.Start("Guest");
        int gold = BaDataPlayer.Gold;
        BaDataPlayer.Stop();
        return gold;
    }
}
