/*
 * Drives a level's gameplay through three states: waiting for the level green light, playing, and
 * losing. The constructor builds those states and five packaged sub-FSMs once. Start chooses
 * either the waiting or the playing state and wraps it in an additive load of low- or
 * high-resolution sound assets, picked from system memory. The waiting state polls
 * BaStaticArgs.LevelGreenLight each frame. The playing state loads castle health and starts the
 * sub-FSMs. The static CastleDamage lowers the shared castleHealth and moves the machine to the
 * losing state once health reaches zero, so it relies on onlyInstance having been constructed.
 */
using System;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using EvbeNia.HelperStates;
using UnityEngine;
using EvbeNia;
using iGUI;

/** Master finite state machine for the primary game state. */
public class BaMainGameFsm : LgFsm
{
    //=======================================
    //= Variables
    //=======================================
    private static BaMainGameFsm onlyInstance = null;

    /// <summary>
    /// The states are created once in the constructor and reused on every swap; IsReady compares
    /// against waitingState by reference.
    /// </summary>
    private PlayingState   playingState   = null;
    private LosingState    losingState    = null;
	private WaitingForGreenLightState waitingState = null;

    // Packaged FSMs
    private BaCameraFsm            cameraFsm;
    /// <summary>
    /// The sub-FSMs are constructed here but only started in PlayingState.EnterState.
    /// </summary>
    private BaPlayerFsm            playerFsm;
    private BaHudFsm               hudFsm;
    private BaLevelFsm             levelFsm;
    private BaMainGameTutorialFsm  tutorialFsm;

    /// <summary>
    /// Static and shared: loaded from BaDataGameInfo when play begins, lowered by CastleDamage, and
    /// clamped at zero.
    /// </summary>
    public static float castleHealth;

    //=======================================
    //= BaMainGameFsm Overrides
    //=======================================

    /** Constructor to support LgFsm. */
    public BaMainGameFsm() : base("BaMainGameFsm")
    {
        onlyInstance = this;

        playingState = new PlayingState(this);
        losingState  = new LosingState(this);
		waitingState = new WaitingForGreenLightState(this);

        cameraFsm = new BaCameraFsm("BaCameraFsm");
        playerFsm = new BaPlayerFsm("BaPlayerFsm");
        hudFsm    = new BaHudFsm("BmHudFsm");
        levelFsm  = new BaLevelFsm("BaLevelFsm");
        tutorialFsm  = new BaMainGameTutorialFsm();
    }

    /** Destroy method just eliminates the static instance. */
    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }

    //=======================================
    //= BaMainGameFsm API
    //=======================================

    /** Whether the BaMainGameFsm is in the ready state or not for starting to play.  Useful for synchronization. */
    public static bool IsReady()
    {
        bool isReady = false;
        // Returns true only while the current state is the waiting state, so it is false before
        // Start and after play has begun.
        if (onlyInstance != null && onlyInstance.CurrentState == onlyInstance.waitingState)
        {
            isReady = true;
        }
        return isReady;
    }
    //=======================================
    //= BaMainGameFsm API
    //=======================================

    /** Starts the state machine. */
    public override void Start()
    {
        base.Start();
        LgBaseClass.DebugLog("Starting MainGameFsm");
        
		LgFsmState firstState = playingState;
		// Without the green light the machine waits first, and WaitingForGreenLightState moves it
		// to playing later.
		if(!BaStaticArgs.LevelGreenLight)
		{
			firstState = waitingState;
		}
        string[] levelAssets;
        // The low-resolution sound and music bundles are used when LgCore.GetSystemMemory reports
        // less than 256.
        if (LgCore.GetSystemMemory() < 256)
        {
            LgBaseClass.DebugLog("Loading low res sound assets", "BaMainGameFsm");
            levelAssets = new string[] { "sfx_lowres_additive", "music_lowres_additive" };
        }
        else
        {
            levelAssets = new string[] { "sfx_highres_additive", "music_highres_additive" };
        }       
		LgAdditiveLoadState wrapperState = new LgAdditiveLoadState(this, firstState, levelAssets);
        SwapState(wrapperState);
    }

    /** Stops the state machine. */
    public override void Stop()
    {}

    //---------------------------------------
    // Static Helpers
    //---------------------------------------
    
    /** Update the castle health and jiggle the camera. */
    public static void CastleDamage(float damage)
    {
		// I swear this is just for stats in the endgame
		if(damage > 1F) // it's not just a castle death jiggle
		{
			// Hits of 1 or less are left out of both the lifetime and per-stage hit counters.
			BaDataGameInfo.Start("Guest");
			BaDataGameInfo.CastleHitsTakenEver++;
			BaDataGameInfo.Stop();
			
			BaStaticArgs.CastleHitsTakenThisStage++;
		}

        castleHealth -= damage;

        // Camera shake grows with damage over the range 0 to 80, e.g. 40 damage gives 0.5 of the
        // way, a magnitude of 1.25.
        float jiggleMagnitude = Mathfx.Lerp(0.0F, 2.5F, damage / 80.0F);
        BaCameraFsm.Jiggle(jiggleMagnitude);

        if (castleHealth <= 0.0f)
        {
            // Further hits at zero health do not swap into the losing state again, and health is
            // clamped back to 0.
            if (onlyInstance.CurrentState != onlyInstance.losingState)
            {
				BaDataGameInfo.Start("Guest");
				// On a loss the stored castle health is reset to the current maximum.
				BaDataGameInfo.CastleHealth = BaStaticArgs.CastleHealthCurrentMax;
				BaDataGameInfo.Stop();
                onlyInstance.SwapState(onlyInstance.losingState);
            }
            castleHealth = 0.0f;
        }

        // The HUD castle indicator is refreshed after every call, including hits that cause no
        // loss.
        BaHudFsm.UpdateCastleIndicator();
    }

    //---------------------------------------
    // BaMainGameFsm.WaitingForGreenLightState
    //---------------------------------------
    /** State machine state for waiting until the level is allowed to start. */
	public class WaitingForGreenLightState : LgFsmState
	{
		protected BaMainGameFsm mainFsm = null;
		
		public WaitingForGreenLightState(LgFsm parent) : base(parent)
		{
			mainFsm = (BaMainGameFsm)parent;
		}
		
		public override void DoUpdate()
		{
			if (BaStaticArgs.LevelGreenLight)
			{
				// Polled every frame until the flag is set, then the machine moves to playing.
				mainFsm.SwapState(mainFsm.playingState);
			}
		}

		public override void EnterState()
		{
			//loading screen starts streaming assets in, and when it's done, it unlocks everything
			// and that unlocks this
			LgBaseClass.DebugLog("Entering Waiting For GreenLight State");
		}
		public override void ExitState()
		{
			// Leaving the waiting state removes the "LoadingAssets" scene object.
			UnityEngine.Object.Destroy(GameObject.Find("LoadingAssets"));
		}
	}
	
    //---------------------------------------
    // BaMainGameFsm.PlayingState
    //---------------------------------------
    /** State machine state for the main gameplay state. */
    public class PlayingState : LgFsmState
    { 
        protected BaMainGameFsm mainFsm = null;
		private float musicCheckInterval;

		private float cheatCheckInterval;

        public PlayingState(LgFsm parent) : base(parent)
        { mainFsm =(BaMainGameFsm)parent; }

        public override void DoUpdate()
        { 
			// load in later music when the wavesize gets bigger
			musicCheckInterval += GetDeltaTime();
			// Every 5 seconds the music intensity follows the spawn count: 3 or fewer enemies
			// gives intensity1, 4 to 6 gives intensity2, and more gives intensity3.
			if (musicCheckInterval > 5F) // every 5 seconds
			{ 
				int currentNumberOfEnemies = BaEnemySpawnerFsm.GetSpawnCount();
				if (currentNumberOfEnemies <= 3)
				{
					LgDynamicMusicHelper.ApplySettings("intensity1");
				}
				else if (currentNumberOfEnemies <= 6)
				{
					LgDynamicMusicHelper.ApplySettings("intensity2");
				}
				else
				{
					LgDynamicMusicHelper.ApplySettings("intensity3");
				}
				musicCheckInterval = 0F;
			}

			// cheats are chill and allow debug to work
			cheatCheckInterval += GetDeltaTime();
			if (cheatCheckInterval > 5F) // every 5 seconds
			{ 
				cheatCheckInterval = 0F;
				string debugEnabled = LgOnlineManager.GetCustomParam("DebugMenu");
				// The cheats panel is shown when cheats are enabled and the online "DebugMenu"
				// parameter is exactly "true", or when running in the editor; otherwise it is
				// hidden.
				if (LgDebugManager.IsCheatsEnabled() && debugEnabled != null && debugEnabled == "true")
				{
        			LgiGUIManager.GetElement<iGUIElement>("Cheats").enabled = true;			
				}
				else if (LgCore.IsEditor())
		        {
		            LgiGUIManager.GetElement<iGUIElement>("Cheats").enabled = true;			
		        }
				else
				{
		            LgiGUIManager.GetElement<iGUIElement>("Cheats").enabled = false;	
				}			
			}
        }
        
        public override void EnterState()
        {
            LgBaseClass.DebugLog("Entering Playing State");
			BaDataGameInfo.Start("Guest");
			// Castle health starts from the stored value, which CastleDamage and LosingState reset
			// to the maximum after a loss.
			BaMainGameFsm.castleHealth = BaDataGameInfo.CastleHealth;
			BaDataGameInfo.Stop();

            // Hide pathfinding mask
            MeshRenderer mr = (MeshRenderer)GameObject.Find("path").GetComponent("MeshRenderer");
            mr.enabled = false;
			
			LgDynamicMusicHelper.ApplySettings("intensity1");
			// Both timers restart so the first checks run 5 seconds after entry.
			musicCheckInterval = 0F;
			
			cheatCheckInterval = 0F;
			
            // Start packaged FSMs
            mainFsm.levelFsm.Start();
            mainFsm.cameraFsm.Start();
            mainFsm.playerFsm.Start();
            mainFsm.hudFsm.Start();
            // When the tutorial is skipped, the spawner flag is set here directly.
            if (BaStaticArgs.ShowTutorial)
                mainFsm.tutorialFsm.Start();
			else
				BaMainGameTutorialFsm.spawnerGreenLight = true;
            
        }

        public override void ExitState()
        {
			// Music drops to intensity0 whenever play is left, including a loss.
			LgDynamicMusicHelper.ApplySettings("intensity0");
        }
    }

    //---------------------------------------
    // BaMainGameFsm.LosingState
    //---------------------------------------
    /** State machine state for after you lose. */
    public class LosingState: LgFsmState
    {
        protected BaMainGameFsm mainFsm = null;
		private float deltaTime;

        public LosingState(LgFsm parent) : base(parent)
        {mainFsm = (BaMainGameFsm)parent;}
	
		public override void DoUpdate()
		{
			deltaTime += GetDeltaTime();

            // Starting three seconds after entry, every frame sets Victory to false and resets
            // stored castle health, since deltaTime is only cleared in EnterState.
            if(deltaTime >3f)
                 
            {
				BaStaticArgs.Victory = false;
				BaDataGameInfo.Start("Guest");
				BaDataGameInfo.CastleHealth = BaStaticArgs.CastleHealthCurrentMax;
				BaDataGameInfo.Stop();
            }
        }
        
        public override void EnterState()
        {
            deltaTime = 0.0f;
        }

        public override void ExitState()
        {
            // The level sub-FSM is stopped when leaving the losing state.
            mainFsm.levelFsm.Stop();
        }
    }
}
