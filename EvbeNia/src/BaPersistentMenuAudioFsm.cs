using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.HelperStates;

/// <summary>
/// Keeps the music going across scenes. Its constructor registers the mixes that
/// LgDynamicMusicHelper applies: each names every track, so all tracks start together and only
/// their volumes change. "intensity0" silences everything when play ends, "intensity1" to
/// "intensity3" add battle layers as a wave grows, and the menu mix brings back the menu track.
/// </summary>
public class BaPersistentMenuAudioFsm : LgPersistentFsm
{
    private const string MENU_MIX = "menu";

    private static BaPersistentMenuAudioFsm onlyInstance = null;

    private PlayState playState;
    private bool resumeMusic;

    public BaPersistentMenuAudioFsm()
        : base("BaPersistentMenuAudioFsm")
    {
        LgBaseClass.DebugAssert(onlyInstance == null, "Can't create multiple BaPersistentMenuAudioFsm");
        onlyInstance = this;

        this.playState = new PlayState(this);
        this.resumeMusic = false;

        LgDynamicMusicHelper.AddSettings(MENU_MIX, Mix(1.0f, 0.0f, 0.0f, 0.0f));
        LgDynamicMusicHelper.AddSettings("intensity0", Mix(0.0f, 0.0f, 0.0f, 0.0f));
        LgDynamicMusicHelper.AddSettings("intensity1", Mix(0.0f, 1.0f, 0.0f, 0.0f));
        LgDynamicMusicHelper.AddSettings("intensity2", Mix(0.0f, 1.0f, 1.0f, 0.0f));
        LgDynamicMusicHelper.AddSettings("intensity3", Mix(0.0f, 1.0f, 1.0f, 1.0f));
    }

    private static LgDynamicMusicHelper.TrackSetting[] Mix(float menu, float battle1, float battle2, float battle3)
    {
        return new LgDynamicMusicHelper.TrackSetting[]
        {
            new LgDynamicMusicHelper.TrackSetting("menu", menu),
            new LgDynamicMusicHelper.TrackSetting("battle1", battle1),
            new LgDynamicMusicHelper.TrackSetting("battle2", battle2),
            new LgDynamicMusicHelper.TrackSetting("battle3", battle3),
        };
    }

    public override void Start()
    {
        base.Start();
        this.SwapState(this.playState);
    }

    /// <summary>
    /// Loads the sound and music bundles into the current scene, which every scene change clears
    /// from the audio manager. Devices under 256 of memory get the low-res bundles, as in
    /// BaMainGameFsm.
    /// </summary>
    public static void LoadAssets()
    {
        string[] audioAssets;
        if (LgCore.GetSystemMemory() < 256)
        {
            audioAssets = new string[] { "sfx_lowres_additive", "music_lowres_additive" };
        }
        else
        {
            audioAssets = new string[] { "sfx_highres_additive", "music_highres_additive" };
        }
        onlyInstance.SwapState(new LgAdditiveLoadState(onlyInstance, onlyInstance.playState, audioAssets));
    }

    /// <summary>
    /// The menu mix is applied once the bundles are loaded, since the clips cannot be found before.
    /// </summary>
    public static void MusicResume()
    {
        onlyInstance.resumeMusic = true;
    }

    public class PlayState : LgFsmState
    {
        protected BaPersistentMenuAudioFsm mainFsm;

        public PlayState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaPersistentMenuAudioFsm)parent;
        }

        public override void DoUpdate()
        {
            if (this.mainFsm.resumeMusic)
            {
                this.mainFsm.resumeMusic = false;
                LgDynamicMusicHelper.ApplySettings(MENU_MIX);
            }
        }
    }
}
