/*
 * Exercises the engine services the game runs on: sound effects played over a fixed set of
 * channels, texture lookup, touch input routed around the GUI, fades, the camera rig and the
 * debug-menu gesture. Sound tests make holders with Sound, then call Load so the audio manager
 * picks them up. PlaySfx returns an id, -1 for an unknown name, which StopSfx takes and which the
 * playing channel's InstanceId matches. Each test removes the objects, listeners and FSMs it
 * added, because the booted game carries on into later tests.
 */
using System.Collections.Generic;
using System.Reflection;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.InternalizedFsms;
using EvbeNia.UI;
using iGUI;
using UnityEngine;
using Xunit;

public class EngineServicesTests : GameTest
{
    /// <summary>
    /// An input listener, as the game's play states are.
    /// </summary>
    class Touches : LgFsmState
    {
        /// <summary>
        /// takes is what DoClick returns; a true from one listener is expected to keep the click
        /// from listeners added after it.
        /// </summary>
        readonly bool takes;
        public List<Vector2> Clicks = new List<Vector2>();
        public int AllClicks;
        public int DoubleClicks;
        public List<string> Drags = new List<string>();

        public Touches(bool takes) : base(new LgFsm("TouchOwner"))
        {
            this.takes = takes;
        }

        public override bool DoClick(Vector2 screenPos)
        {
            Clicks.Add(screenPos);
            return takes;
        }

        public override void DoAllClicks(Vector2 screenPos)
        {
            AllClicks++;
        }

        public override void DoDoubleClick(Vector2 screenPos)
        {
            DoubleClicks++;
        }

        public override void DoDragBegin(Vector2 screenPos)
        {
            Drags.Add("begin");
        }

        public override void DoDragging(Vector2 deltaPos, Vector2 screenPos)
        {
            Drags.Add("drag");
        }

        public override void DoDragEnd(Vector2 screenPos)
        {
            Drags.Add("end");
        }
    }

    [Fact]
    public void SfxFromALoadedSceneIsPlayedOnAChannelAndFadesOutWhenStopped()
    {
        GameHarness.Boot();
        // The holder is made before the additive load, because the test expects the manager to
        // find it during that load.
        LgAudioManagerSfx hit = Sound("TestHit", 0);
        Load("audio_test_additive");

        // The lower-case name still plays TestHit, as the channel and InstanceId checks show.
        int id = LgAudioManager.PlaySfx("testhit");
        Assert.Equal(-1, LgAudioManager.PlaySfx("NoSuchSound"));
        GameHarness.Frames(1);
        LgAudioChannelFsm channel = LgAudioManager.GetChannelForSound("TestHit");
        AudioSource source = GameObject.Find(channel.GetName()).GetComponent<AudioSource>();
        Assert.Equal(id, channel.instance.InstanceId);
        Assert.Same(hit.thisClip, source.clip);
        Assert.True(source.isPlaying);
        LgAudioManager.MuteSfx(true);
        Assert.True(source.mute);
        LgAudioManager.MuteSfx(false);

        // StopSfx fades rather than cutting off, so the channel may keep playing for up to 15
        // frames; once it stops, the sound has no channel.
        Assert.True(LgAudioManager.StopSfx(id));
        Assert.True(GameHarness.RunUntil(() => !channel.IsPlaying(), 15));
        Assert.False(source.isPlaying);
        Assert.Null(LgAudioManager.GetChannelForSound("TestHit"));
        Object.Destroy(hit.gameObject);
    }

    [Fact]
    public void AWaitingSoundOfHigherPriorityInterruptsTheLowestChannel()
    {
        GameHarness.Boot();
        LgAudioManagerSfx low = Sound("TestLow", 0);
        LgAudioManagerSfx high = Sound("TestHigh", 5);
        Load("audio_test_additive");
        List<int> ids = new List<int>();
        // Filling every channel with the priority-0 sound leaves none free for the priority-5 one.
        for (int i = 0; i < LgCore.EngineParams.MAX_AUDIO_SFX_CHANNELS; i++)
        {
            ids.Add(LgAudioManager.PlaySfx("TestLow"));
        }
        GameHarness.Frames(1);

        ids.Add(LgAudioManager.PlaySfx("TestHigh"));
        // The higher-priority sound gets no channel in the same call, but within ten frames it
        // takes one over, carrying the last id handed out.
        Assert.Null(LgAudioManager.GetChannelForSound("TestHigh"));
        Assert.True(GameHarness.RunUntil(() => LgAudioManager.GetChannelForSound("TestHigh") != null, 10));
        Assert.Equal(ids[ids.Count - 1], LgAudioManager.GetChannelForSound("TestHigh").instance.InstanceId);
        ids.ForEach(id => LgAudioManager.StopSfx(id));
        Object.Destroy(low.gameObject);
        Object.Destroy(high.gameObject);
    }

    [Fact]
    public void AOneShotFreesItsChannelAtTheClipEndAndALoopPlaysOn()
    {
        GameHarness.Boot();
        LgAudioManagerSfx shot = Sound("TestShot", 0);
        // The one-shot is cut to 1.5 s; after 90 frames it must have freed its channel while the
        // looping 2 s hum still holds one.
        shot.thisClip.length = 1.5f;
        LgAudioManagerSfx hum = Sound("TestHum", 0);
        hum.Loop = true;
        Load("audio_test_additive");

        LgAudioManager.PlaySfx("TestShot");
        int humId = LgAudioManager.PlaySfx("TestHum");
        GameHarness.Frames(90);
        Assert.Null(LgAudioManager.GetChannelForSound("TestShot"));
        Assert.NotNull(LgAudioManager.GetChannelForSound("TestHum"));
        LgAudioManager.StopSfx(humId);
        Object.Destroy(shot.gameObject);
        Object.Destroy(hum.gameObject);
    }

    [Fact]
    public void TexturesOfLoadedMaterialsAreFoundByName()
    {
        GameHarness.Boot();
        Texture2D coins = new Texture2D();
        coins.name = "test_coins_01";
        GameObject holder = new GameObject("TestCoins");
        holder.AddComponent<MeshRenderer>().material.mainTexture = coins;
        // Before the additive load the lookup returns null although the material already exists;
        // after it, the very same Texture2D instance is returned.
        Assert.Null(LgBaseClass.TryFindTexture("test_coins_01"));

        Load("assets_test_additive");
        Assert.Same(coins, LgBaseClass.TryFindTexture("test_coins_01"));
        Object.Destroy(holder);
    }

    [Fact]
    public void TapsOffTheGuiReachTheInputListenersAndTapsOnItDoNot()
    {
        GameHarness.Boot();
        iGUIRoot root = GameHarness.LoadScene("InputTestScene");
        GameObject.Find("InputTestScene").GetComponent<BaLgCoreLoader>().enabled = false;
        GameHarness.Frames(1);
        iGUIButton button = GameHarness.Add<iGUIButton>(root, "btn_Play");
        button.setPositionAndSize(new Rect(100, 100, 200, 50));
        root.refreshRect();
        // Init runs after the button's rect is set and the root refreshed, so the GUI's areas are
        // in place before any tap is routed.
        LgiGUIManager.Init();
        Touches first = new Touches(true);
        Touches second = new Touches(true);
        LgInputManager.onlyInstance.AddListener(first);
        LgInputManager.onlyInstance.AddListener(second);
        try
        {
            GameHarness.Tap(new Vector2(640, 200));
            // A tap at (640, 200) on the 1280 x 800 screen reaches listeners as screen fractions:
            // 640 / 1280 = 0.5 and 200 / 800 = 0.25.
            Assert.Equal(0.5f, first.Clicks[0].x, 3);
            Assert.Equal(0.25f, first.Clicks[0].y, 3);
            // first took the click, so second gets no DoClick but still one DoAllClicks.
            Assert.Empty(second.Clicks);
            Assert.Equal(1, second.AllClicks);
            // A second tap at the same point straight after counts as a click for first and as a
            // double click for second.
            GameHarness.Tap(new Vector2(640, 200));
            Assert.Equal(2, first.Clicks.Count);
            Assert.Equal(1, second.DoubleClicks);
            // Ten frames are run between these tap checks.
            GameHarness.Frames(10);

            // A tap on the button is taken by the GUI, so first's click count stays at 2.
            GameHarness.Tap(GameHarness.PointOn(button));
            Assert.Equal(2, first.Clicks.Count);
            GameHarness.Frames(10);

            // One finger moved from x 100 to x 400 over three frames and then lifted must give
            // begin, drag and end, and no click.
            EngineHost.SetTouches(new Vector2(100, 200));
            GameHarness.Frames(1);
            EngineHost.SetTouches(new Vector2(400, 200));
            GameHarness.Frames(2);
            EngineHost.SetTouches();
            GameHarness.Frames(1);
            Assert.Equal(new[] { "begin", "drag", "end" }, first.Drags);
            Assert.Equal(2, first.Clicks.Count);
        }
        finally
        {
            // Removing the listeners in finally keeps them from receiving input in later tests,
            // even when an assertion fails.
            LgInputManager.onlyInstance.RemoveListener(first);
            LgInputManager.onlyInstance.RemoveListener(second);
        }
    }

    [Theory]
    [InlineData(false, 0f, 1f)]
    [InlineData(true, 1f, 0f)]
    public void FadeMovesThePlaneAlphaOverTheFadeTimeThenStops(bool fadeIn, float from, float to)
    {
        GameHarness.Boot();
        GameObject plane = new GameObject("TestFadePlane");
        plane.AddComponent<MeshRenderer>();
        LgFadeInOutFsm fade = new LgFadeInOutFsm("TestFade", "TestFadePlane");
        // With fadeIn true alpha starts at 1 and ends at 0; with false it goes from 0 to 1. Seven
        // frames into the 0.5 s fade it must sit between 0.3 and 0.7.
        fade.Start(fadeIn, 0.5f);
        GameHarness.Frames(1);
        Assert.Equal(from, fade.GetCurrentAlpha());
        Assert.True(fade.IsFading());

        GameHarness.Frames(7);
        Assert.InRange(fade.GetCurrentAlpha(), 0.3f, 0.7f);
        Assert.True(GameHarness.RunUntil(() => !fade.IsFading(), 15));
        Assert.Equal(to, fade.GetCurrentAlpha(), 1);
        // A finished fade has already left LgFsmManager's listeners, yet Destroy is still called
        // to end it.
        Assert.False(LgFsmManager.onlyInstance.IsListener(fade));
        fade.Destroy();
        Object.Destroy(plane);
    }

    [Fact]
    public void CameraRigEasesTheCameraTowardItsTargetWithinItsLocks()
    {
        GameHarness.Boot();
        Camera camera = new GameObject("TestRigCamera").AddComponent<Camera>();
        GameObject target = new GameObject("TestRigTarget");
        target.transform.position = new Vector3(100, 40, 5);
        LgBasicCameraRigFsm rig = new LgBasicCameraRigFsm("TestRig");
        // LockMaxX(60) caps the camera's x, so a target at x 100 leaves it at 60.
        rig.LockMaxX(60);
        rig.Start(camera, target, target, false, false);

        GameHarness.Frames(2);
        Vector3 early = camera.transform.position;
        // Two frames in, y has moved only part of the way toward the target's 40.
        Assert.InRange(early.y, 1f, 30f);
        // Only x and y are eased; z is taken at once.
        Assert.Equal(5f, early.z);
        GameHarness.Frames(60);
        Vector3 late = camera.transform.position;
        Assert.Equal(60f, late.x, 3);
        Assert.Equal(40f, late.y, 1);
        // Swapping to null and running a frame lets the rig's state exit before Destroy.
        rig.SwapState(null);
        GameHarness.Frames(1);
        rig.Destroy();
        Object.Destroy(camera.gameObject);
        Object.Destroy(target);
    }

    [Fact]
    public void HoldingTwoFingersAtTheBottomForThreeSecondsOpensTheDebugMenu()
    {
        GameHarness.Boot();
        FieldInfo shown = typeof(LgDebugManager).GetField("bShowDebugMenu", BindingFlags.NonPublic | BindingFlags.Instance);
        // The flag is cleared first, because an earlier test may have left the menu shown.
        shown.SetValue(LgDebugManager.onlyInstance, false);
        Vector2[] fingers = { new Vector2(20, 30), new Vector2(300, 40) };
        try
        {
            // Lifting the fingers after 60 frames must start the hold over. On the second hold the
            // menu is still closed at 60 frames and open at 95.
            EngineHost.SetTouches(fingers);
            GameHarness.Frames(60);
            EngineHost.SetTouches();
            GameHarness.Frames(1);
            EngineHost.SetTouches(fingers);
            GameHarness.Frames(60);
            Assert.False((bool)shown.GetValue(LgDebugManager.onlyInstance));
            GameHarness.Frames(35);
            Assert.True((bool)shown.GetValue(LgDebugManager.onlyInstance));
        }
        finally
        {
            EngineHost.SetTouches();
            GameHarness.Frames(1);
            shown.SetValue(LgDebugManager.onlyInstance, false);
        }
    }

    /// <summary>
    /// A sound holder as the sfx scenes hold them: named as the sound, with a 2 s clip.
    /// </summary>
    static LgAudioManagerSfx Sound(string name, int priority)
    {
        // The GameObject carries the sound's name, which is the name PlaySfx is given after the
        // load.
        LgAudioManagerSfx sound = new GameObject(name).AddComponent<LgAudioManagerSfx>();
        sound.thisClip = new AudioClip();
        sound.thisClip.length = 2f;
        sound.Priority = priority;
        return sound;
    }

    /// <summary>
    /// An additive load, after which the managers scan the scene's objects again.
    /// </summary>
    static void Load(string additiveScene)
    {
        LgCore.LoadLevelAdditiveAsynch(additiveScene);
        // Two frames give the additive load time to finish and the managers time to scan it.
        GameHarness.Frames(2);
    }
}
