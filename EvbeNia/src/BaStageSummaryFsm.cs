/*
 * Runs the end-of-stage summary screen: it sets up the GUI, camera and title bar, then shows
 * either a victory or a defeat panel. The choice comes from BaStaticArgs.Victory. Start queues an
 * additive load of the collectable icons and then enters the chosen outcome state. On its first
 * entry, each outcome state works out XP and gold, fills the panel labels, awards a collectable
 * and updates the persisted stage data. Its per-frame update then fades the panel in and times the
 * particle bursts. The bottom buttons are labelled through SetButtons, and clicks are routed by
 * comparing those label texts. Defeat can detour through a share-score popup state and come back,
 * so each outcome state guards its rewards with a populated flag.
 */
using System.Collections.Generic;
using UnityEngine;
using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;
using EvbeNia.HelperStates;
using iGUI;

/***********************************************************
 * This FSM displays a summary when a stage is complete,
 * until you move on to the next screen.
***********************************************************/
public class BaStageSummaryFsm : LgFsm
{
    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently built summary FSM.
    /// DefeatState reaches RainbowMesh through it.
    /// </summary>
    public static BaStageSummaryFsm onlyInstance;
    private VictoryState victoryState;
    private DefeatState defeatState;
    private ShareScoreState shareScoreState;
    // Status UI
    private iGUIContainer victoryContainer;
    private iGUIContainer defeatContainer;
    private GameObject treasureObject;
    /// <summary>
    /// Read once in Start, before either state advances the persisted stage. After a victory it
    /// still holds the stage just finished, for the title, XP and gold.
    /// </summary>
    private int currentStage;
    /// <summary>
    /// Set by ShareScoreState when the popup's OK is hit. DefeatState then stops offering the Share
    /// button.
    /// </summary>
    protected bool postedScore;
    private int baseStageXp;
    private float rateStageXp;
    /// <summary>
    /// The scroll values are fractions of screen height, assigned in Start just before
    /// SetStatContainer uses them.
    /// </summary>
    private float scrollHeight;
    private float scrollWidth;
    private float scrollDistanceToCenter;
    private MeshRenderer RainbowMesh;

    /// <summary>
    /// The two SCROLL_TEXT values are divided by 30f where they are used. That gives a delay of
    /// 30/30 = 1 second and a fade of 13/30, about 0.43 seconds.
    /// </summary>
    private int SCROLL_TEXT_FADE_START = 30;
    private int SCROLL_TEXT_FADE_TIME = 13;
    /// <summary>
    /// These are seconds of state time: coins emit between 1.5 and 2.5 s, and dust between 1.35 and
    /// 2.35 s.
    /// </summary>
    private float TIME_COINS_ON = 1.5f;
    private float TIME_COINS_OFF = 2.5f;
    private float TIME_DUST_ON = 1.35f;
    private float TIME_DUST_OFF = 2.35f;

	/// <summary>
	/// All three states are built here so the states can swap to each other through mainFsm. The
	/// GUI manager is initialised before any element lookup in this class.
	/// </summary>
	public BaStageSummaryFsm() : base("BaStageSummaryFsm")
    {
		BaStageSummaryFsm.onlyInstance = this;
        victoryState = new VictoryState(this);
        defeatState = new DefeatState(this);
        shareScoreState = new ShareScoreState(this);
		
		// Get this stuff called ASAP.
		LgiGUIManager.Init();
		iGUIElement bottomPanel = LgiGUIManager.GetElement<iGUIElement>("BottomPanel");
		// Hidden until SetButtons fills in the buttons and re-enables it.
		bottomPanel.enabled = false;
		BaPersistentMenuAudioFsm.LoadAssets();
        // The outcome states reset the near plane to 1 on every update.
        Camera.main.near = 25f;
        LgDynamicMusicHelper.ApplySettings("intensity0");
        GameObject new_game_button = EvbeNia.LgBaseClass.FindGameObject("RainbowAnchor");
        RainbowMesh = new_game_button.GetComponentInChildren<MeshRenderer>();
        // Stays hidden unless DefeatState shows it.
        RainbowMesh.enabled = false;
		// Make sure we have our title bar.
		BaTitleBarFsm titleBarFsm = new BaTitleBarFsm("BaTitleBarFsm");
        titleBarFsm.Start();
	}

	public override void Start()
	{
		// Registers this FSM with the FSM manager before any state is swapped in.
		LgFsmManager.onlyInstance.AddListener(this);
		
		BaStaticArgs.EntryMenu = BaStaticArgs.MENU.StageSummary;
		
		treasureObject = GameObject.Find("item");
		postedScore = false;

		victoryContainer = LgiGUIManager.GetElement<iGUIContainer>("VictoryPanel");
		defeatContainer = LgiGUIManager.GetElement<iGUIContainer>("DefeatPanel");
		
		// Each read or write of BaDataGameInfo or BaDataPlayer in this class sits between a
		// Start("Guest") and a Stop() call.
		BaDataGameInfo.Start("Guest");
		currentStage = BaDataGameInfo.Stage;
		BaDataGameInfo.Stop();

        BaDataPlayer.Start("Guest");
        // These parameters feed CalculateAndSetXpGained, so they must be read before an outcome
        // state is entered.
        baseStageXp = BaLandevoGameParameters.Get<int>("XpPerStageCompleteBase");
        rateStageXp = BaLandevoGameParameters.Get<float>("XpPerStageCompleteRate");
        BaDataPlayer.Stop();
		
		// Both panels start fully transparent, so the fade in DoUpdate starts from invisible.
		victoryContainer.opacity = 0;
		defeatContainer.opacity = 0;

		scrollHeight = 0.5625f;
		scrollWidth = 0.61875f;
		scrollDistanceToCenter = 0.1594f;
		
		// Must run after the scroll fractions above have been set.
		SetStatContainer();
		
		// Gotta get rid of that debug menu button.
		LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled(false);
								
		// Determine victory / defeat state
		LgFsmState newState = defeatState;
		// Defeat is the default. The analytics event names the outcome that was picked.
		if (BaStaticArgs.Victory)
		{
            BaPersistentFsm.TrackGameEvent("StageSummaryVictory", null);
			newState = victoryState;
		}
		else
		{
            BaPersistentFsm.TrackGameEvent("StageSummaryDefeat", null);
		}

        // The first-play flag is cleared on reaching the summary, whatever the outcome.
        if (BaStaticArgs.IsFirstPlay())
        {
            BaStaticArgs.FinishedFirstPlay();
        }
		
		// first, load the collectable icons and then move on to the specific state.
		SwapState( 
			new LgAdditiveLoadState(
				this, 
				newState, 
										new string[1] {
					"collectables_icons_additive"
				} )
        );
		
	}

    private void SetStatContainer()
    {
        var victoryStatsContainer = LgiGUIManager.GetElement<iGUIContainer>("ctn_Page", victoryContainer);
        var defeatStatsContainer = LgiGUIManager.GetElement<iGUIContainer>("ctn_Page", defeatContainer);

        // Every size is scaled by screen height. On a 1280x720 screen the width is 445.5 and the
        // height 405, and the offset is 114.768. That gives X = 640 - 114.768 - 222.75 = 302.482
        // and Y = 360 - 114.768 - 202.5 = 42.732. The centre is shifted up and left by the same
        // amount on both axes.
        float containerWidth = scrollWidth * iGUIRoot.screenHeight;
        float containerHeight = scrollHeight * iGUIRoot.screenHeight;
        float containerX = iGUIRoot.screenWidth / 2 - (scrollDistanceToCenter * iGUIRoot.screenHeight) - containerWidth / 2;
        float containerY = iGUIRoot.screenHeight / 2 - (scrollDistanceToCenter * iGUIRoot.screenHeight) - containerHeight / 2;

        victoryStatsContainer.setX(containerX);
        victoryStatsContainer.setY(containerY);
        defeatStatsContainer.setX(containerX);
        defeatStatsContainer.setY(containerY);

        victoryStatsContainer.setWidth(containerWidth);
        victoryStatsContainer.setHeight(containerHeight);
        defeatStatsContainer.setWidth(containerWidth);
        defeatStatsContainer.setHeight(containerHeight);

        // Applies the new position and size to both stat pages.
        victoryStatsContainer.refreshRect();
        defeatStatsContainer.refreshRect();
    }

    public int CalculateAndSetXpGained()
    {     
        // Pow(Exp(1), x) is e^x, so XP = ceil(base * e^(rate * (stage - 1)) * 0.5). With a base of
        // 100 and a rate of 0.1, stage 1 gives 50 and stage 11 gives ceil(135.9) = 136.
        int xpGain = Mathf.CeilToInt(baseStageXp * Mathf.Pow(Mathf.Exp(1), (rateStageXp * (currentStage - 1))) * 0.5f);

        BaExperience.HandleExperienceGain(xpGain);
        return xpGain;
    }

    /// <summary>
    /// Both outcomes randomise the stage gold between 0.8 and 1.2 times its value, truncate it to
    /// an int and credit it through UpdateCurrencies.
    /// </summary>
    public int CalculateAndSetGoldGained(bool victory)
    {
        int goldGain = 0;
        if (victory)
        {
            goldGain = BaStaticArgs.CalculateGoldForStage(currentStage);
            // Integer halving comes first: 101 becomes 50, then a random value from 40 up to 60.
            goldGain = goldGain / 2;
            goldGain = (int)EvbeNia.LgBaseClass.RandomFloat(goldGain * 0.8f, goldGain * 1.2f);
            BaDataGameInfo.Start("Guest");
            // A victory adds its gold to a running session total, which a later defeat collects.
            BaDataGameInfo.GoldAwardedAtSessionEnd += goldGain;
            BaDataGameInfo.Stop();

			// Update currencies
			BaStaticArgs.UpdateCurrencies(goldGain, 0, 0);
        }
        else
        {
            goldGain = BaStaticArgs.CalculateGoldForStage(currentStage);
            goldGain = (int)(EvbeNia.LgBaseClass.RandomFloat(goldGain * 0.8f, goldGain * 1.2f));
            BaDataGameInfo.Start("Guest");
            // A defeat uses the full stage gold, not half. It adds the session total built up by
            // earlier victories, then zeroes that total. The shown and credited amount therefore
            // includes those earlier victory sums.
            goldGain += BaDataGameInfo.GoldAwardedAtSessionEnd;
            BaDataGameInfo.GoldAwardedAtSessionEnd = 0;
            BaDataGameInfo.Stop();
			
			// Update currencies
			BaStaticArgs.UpdateCurrencies(goldGain, 0, 0);
        }

        return goldGain;
    }

    /// <summary>
    /// The meaning of data depends on the outcome. On a win it indexes
    /// BaStageRewardList.stageOrder, and on a loss it is passed to GenerateFinalPrize. Either way,
    /// the owned count for the prize's item ID goes up by one.
    /// </summary>
    public Collectables GetPrizeWon(bool win, int data)
    {
        Collectables collectable;
        if (win)
        {
            int[] idList = BaStageRewardList.stageOrder[data].GetWinList();
            collectable = BaCollectables.GetRandomPrizeBasedOnIDs(idList);
        }
        else
        {
            collectable = BaCollectables.GenerateFinalPrize(data);
        }
        BaDataCollectables.Start(collectable.itemID.ToString());
        BaDataCollectables.Count++;
        BaDataCollectables.Stop();

        return collectable;
    }

    #region Statistics Display State

    public class VictoryState : LgFsmState
    {
        protected BaStageSummaryFsm mainFsm;
        private string textToDisplay;
        private Collectables prizeWon;
        private int newXp;
        private int newGold;
        private float timeElapsed;
        private bool textFaded;
        /// <summary>
        /// Set after the first entry so that re-entering the state does not award XP, gold or a
        /// prize again.
        /// </summary>
        private bool populated = false;

        public VictoryState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStageSummaryFsm)parent;
        }

        public override void DoUpdate()
        {
            // The timer is zeroed only on the first entry, so it keeps running across re-entries.
            this.timeElapsed += GetDeltaTime();
            Camera.main.near = 1f;
			              // Time for the text fade-in
			if (this.timeElapsed > (mainFsm.SCROLL_TEXT_FADE_START) / 30f && !this.textFaded)
			{
				// The flag makes the fade start only once.
				this.mainFsm.victoryContainer.fadeTo(1.0f, mainFsm.SCROLL_TEXT_FADE_TIME / 30f);
				this.textFaded = true;
			}
			
			// Time to play the particles
			// Time for coins
			if (this.timeElapsed > mainFsm.TIME_COINS_ON)
			{
				// Before TIME_COINS_ON the emitter is left alone. Between ON and OFF it is set to
				// emit every frame, and after OFF it is set to stop every frame.
				GameObject myParticle = LgBaseClass.FindGameObject("Coin Particles");
				if (this.timeElapsed > mainFsm.TIME_COINS_OFF)
				{
					myParticle.particleEmitter.emit = false;
				}
				else
				{
					myParticle.particleEmitter.emit = true;
				}
			}
			// time for dust
			if (this.timeElapsed > mainFsm.TIME_DUST_ON)
			{
				GameObject myParticle = LgBaseClass.FindGameObject("Dust Particles");
				if (this.timeElapsed > mainFsm.TIME_DUST_OFF)
				{
					myParticle.particleEmitter.emit = false;
				}
				else
				{
					myParticle.particleEmitter.emit = true;
				}
			}
        }

        /// <summary>
        /// Listener registration and panel enabling happen on every entry. The reward and
        /// persistence work runs only on the first.
        /// </summary>
        public override void EnterState()
        {
			LgiGUIManager.onlyInstance.AddListener(this);

			mainFsm.victoryContainer.setEnabled(true);

            // only persist data once!
            if (!this.populated)
            {
                this.timeElapsed = 0f;
                this.textFaded = false;
                // These locals are the values shown on the panel.
                int newXp = mainFsm.CalculateAndSetXpGained();
                int newGold = mainFsm.CalculateAndSetGoldGained(true);

                LgiGUIManager.GetElement<iGUILabel>("lbl_Title", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:Title", mainFsm.currentStage);
                LgiGUIManager.GetElement<iGUILabel>("lbl_XPEarned", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:XPEarned", newXp.ToString());
                LgiGUIManager.GetElement<iGUILabel>("lbl_XPEarnedLabel", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:XPEarnedLabel");
				
				LgiGUIManager.GetElement<iGUILabel>("lbl_TotalScore", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:TotalScore", BaStaticArgs.scoreCurrentStage);
                LgiGUIManager.GetElement<iGUILabel>("lbl_TotalScoreLabel", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:TotalScoreLabel");
				LgiGUIManager.GetElement<iGUILabel>("lbl_AccuracySummary", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:AccuracySummary", BaStaticArgs.scoreAccuracyBonus);
                LgiGUIManager.GetElement<iGUILabel>("lbl_AccuracySummaryLabel", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:AccuracySummaryLabel", BaStaticArgs.scoreAccuracyPercentage);
				LgiGUIManager.GetElement<iGUILabel>("lbl_HealthSummary", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:HealthSummary", BaStaticArgs.scoreHealthBonus);
                LgiGUIManager.GetElement<iGUILabel>("lbl_HealthSummaryLabel", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:HealthSummaryLabel", BaStaticArgs.scoreHealthSequentialStages);
				LgiGUIManager.GetElement<iGUILabel>("lbl_TimeSummary", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:TimeSummary", BaStaticArgs.scoreTimeBonus);
				LgiGUIManager.GetElement<iGUILabel>("lbl_TimeSummaryLabel", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:TimeSummaryLabel", BaStaticArgs.scoreTimeMinutes, BaStaticArgs.scoreTimeSeconds);
				
                LgiGUIManager.GetElement<iGUILabel>("lbl_GoldEarned", mainFsm.victoryContainer).label.text = newGold.ToString();
                LgiGUIManager.GetElement<iGUILabel>("lbl_GoldEarnedLabel", mainFsm.victoryContainer).label.text = BaGameStrings.GetString("StageSummaryVictory:GoldEarnedLabel");

				// Runs before the stage counter is advanced, while currentStage still matches the
				// stage just completed.
				CheckForDailyQuestStuff();

                BaDataGameInfo.Start("Guest");
                BaDataPlayer.Start("Guest");
				// The prize is drawn using the persisted stage before it is incremented below.
				prizeWon = mainFsm.GetPrizeWon(true, BaDataGameInfo.Stage);
				
                // Records the best stage only when the one just finished is higher than the stored
                // value.
                if (BaDataGameInfo.Stage > BaDataPlayer.HighestLevelStageCompleted)
                {
                    BaDataPlayer.HighestLevelStageCompleted = BaDataGameInfo.Stage;
                }
                // Moves the persisted stage on, so that StartNextStage continues from there.
                BaDataGameInfo.Stage++;
                BaDataPlayer.Stop();
                BaDataGameInfo.Stop();

                string textureName = "collectable_" + prizeWon.itemID.ToString();
                Texture mainTexture = LgBaseClass.TryFindTexture(textureName);
                // The treasure mesh shows the texture named "collectable_" followed by the prize's
                // item ID.
                mainFsm.treasureObject.GetComponent<MeshRenderer>().material.mainTexture = mainTexture;
				
				BaTitleBarFsm.UpdateTitleBarStats();
				BaPersistentFsm.SaveBesiegedInfo();


                this.populated = true;

                LgAudioManager.PlaySfx("EndStageSound");
                GameObject dummy_chest = LgBaseClass.FindGameObject("dummy_chest_moveAll");
                dummy_chest.GetComponent<Animation>().Play();
                GameObject dummy_scroll = LgBaseClass.FindGameObject("dummy_scroll_rotAll");
                dummy_scroll.GetComponent<Animation>().Play();
            }

            BaDataPlayer.Start("Guest");
            int level = BaDataPlayer.Level;
            BaDataPlayer.Stop();

            // A level-up shows only a right-hand "LEVEL UP!" button. At player level 3 or above,
            // both Store and Next Stage are shown. Otherwise "Store" sits alone on the right, so
            // there is no Next Stage button.
            if (BaExperience.levelUp)
            {
                mainFsm.SetButtons(null, "LEVEL UP!");
            }
            else if (level > 2)
            {
                mainFsm.SetButtons("Store", "Next Stage");
            }
            else
            {
                mainFsm.SetButtons(null, "Store");
            }
        }

        public override void ExitState()
        {
			LgiGUIManager.onlyInstance.RemoveListener(this);
			mainFsm.victoryContainer.setEnabled(false);
        }

        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool wasClicked = false;
            // Buttons are told apart by their label text, not their element name. These strings
            // must match the ones passed to SetButtons.
            if (caller.name.Contains("btn_right") || caller.name.Contains("btn_left"))
            {
                if (BaStageSummaryFsm.IsButtonName(caller, "Next Stage"))
                {
                    // The state is cleared before the next scene or stage is loaded.
                    mainFsm.SwapState(null);
                    BaStaticArgs.StartNextStage();
                }
                if (BaStageSummaryFsm.IsButtonName(caller, "Store"))
                {
                    mainFsm.SwapState(null);
                    LgCore.LoadLevel("StoreScreen");
                }
                if (BaStageSummaryFsm.IsButtonName(caller, "LEVEL UP!"))
                {
                    mainFsm.SwapState(null);
                    LgCore.LoadLevel("LevelUpScreen");
                }
                // Any click on the left or right button counts as handled, even when its label
                // matches none of the cases.
                wasClicked = true;
            }
            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogStageVictory:Title"), BaGameStrings.GetString("HelpDialogStageVictory:Body"), BaGameStrings.GetString("GenericDialog:Acknowledge"));
                wasClicked = true;
            }
            return wasClicked;
        }

        private void CheckForDailyQuestStuff()
        {
            // This applies only when the daily quest defines the MarksmanCompleted parameter. The
            // stage defaults to -1 and the required accuracy to 0 when those parameters are
            // absent.
            if (BaDataQuests.DailyQuestArray.IsParam("MarksmanCompleted") && BaDataQuests.DailyQuestArray.GetParamInt("StageToComplete", -1) == mainFsm.currentStage)
            {
                if (BaDataQuests.DailyQuestArray.GetParamInt("AccuracyRequired", 0) <= BaStaticArgs.scoreAccuracyPercentage)
                {
                    BaDataQuests.DailyQuestArray.SetParamBool("MarksmanCompleted", true);
                }
            }
        }
    }
    #endregion

    #region Defeat State

    /// <summary>
    /// Mirrors VictoryState but for a lost run. It also resets the persisted stage to 1, shows the
    /// rainbow and can hand off to ShareScoreState.
    /// </summary>
    public class DefeatState : LgFsmState
    {
        protected BaStageSummaryFsm mainFsm;
        private Collectables prizeWon;
        private float timeElapsed;
        private bool textFaded;
        private bool populated = false;

        public DefeatState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = ((BaStageSummaryFsm)parent);

        }

        /// <summary>
        /// The timing here is the same as in VictoryState, but it fades the defeat panel.
        /// </summary>
        public override void DoUpdate()
        {
            this.timeElapsed += GetDeltaTime();
            Camera.main.near = 1f;
			// Time for the text fade-in
			if (this.timeElapsed > (mainFsm.SCROLL_TEXT_FADE_START) / 30f && !this.textFaded)
			{
				this.mainFsm.defeatContainer.fadeTo(1.0f, mainFsm.SCROLL_TEXT_FADE_TIME / 30f);
				this.textFaded = true;
			}
			
			// Time to play the particles
			// Time for coins
			if (this.timeElapsed > mainFsm.TIME_COINS_ON)
			{
				GameObject myParticle = LgBaseClass.FindGameObject("Coin Particles");
				if (this.timeElapsed > mainFsm.TIME_COINS_OFF)
				{
					myParticle.particleEmitter.emit = false;
				}
				else
				{
					myParticle.particleEmitter.emit = true;
				}
			}
			// time for dust
			if (this.timeElapsed > mainFsm.TIME_DUST_ON)
			{
				GameObject myParticle = LgBaseClass.FindGameObject("Dust Particles");
				if (this.timeElapsed > mainFsm.TIME_DUST_OFF)
				{
					myParticle.particleEmitter.emit = false;
				}
				else
				{
					myParticle.particleEmitter.emit = true;
				}
			}
        }

        public override void EnterState()
        {
            LgiGUIManager.onlyInstance.AddListener(this);
            mainFsm.defeatContainer.setEnabled(true);

            // only persist data once!
            if (!this.populated)
            {

                // On a loss, gold is computed with the full stage value plus the session total, as
                // in CalculateAndSetGoldGained.
                int newXp = mainFsm.CalculateAndSetXpGained();
                int newGold = mainFsm.CalculateAndSetGoldGained(false);

                LgiGUIManager.GetElement<iGUILabel>("lbl_Title", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:Title", mainFsm.currentStage);
				
				BaDataGameInfo.Start("Guest");

                LgiGUIManager.GetElement<iGUILabel>("lbl_AccuracySummary", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:AccuracySummary", BaStaticArgs.scoreFinalAccuracyPercentage);
                LgiGUIManager.GetElement<iGUILabel>("lbl_AccuracySummaryLabel", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:AccuracySummaryLabel");
                
                BaDataPlayer.Start("Guest");
                // The enemy count comes from BaDataGameInfo, which was opened just above. The
                // BaDataPlayer Start and Stop around it do not change that read.
                LgiGUIManager.GetElement<iGUILabel>("lbl_EnemyCountSummary", mainFsm.defeatContainer).label.text = BaDataGameInfo.EnemiesKilledThisGame.ToString();
                LgiGUIManager.GetElement<iGUILabel>("lbl_EnemyCountSummaryLabel", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:EnemyCountSummaryLabel");
                BaDataPlayer.Stop();
				
				LgiGUIManager.GetElement<iGUILabel>("lbl_TimeSummary", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:TimeSummary", BaStaticArgs.scoreFinalTimeMin, BaStaticArgs.scoreFinalTimeSec);
                LgiGUIManager.GetElement<iGUILabel>("lbl_TimeSummaryLabel", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:TimeSummaryLabel");
				
                LgiGUIManager.GetElement<iGUILabel>("lbl_TotalScore", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:TotalScore", BaDataGameInfo.Score);
                LgiGUIManager.GetElement<iGUILabel>("lbl_TotalScoreLabel", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:TotalScoreLabel");
                BaDataGameInfo.Stop();
                
                LgiGUIManager.GetElement<iGUILabel>("lbl_XPEarned", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:XPEarned", newXp.ToString());
                LgiGUIManager.GetElement<iGUILabel>("lbl_XPEarnedLabel", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:XPEarnedLabel");

                LgiGUIManager.GetElement<iGUILabel>("lbl_GoldEarned", mainFsm.defeatContainer).label.text = newGold.ToString();
                LgiGUIManager.GetElement<iGUILabel>("lbl_GoldEarnedLabel", mainFsm.defeatContainer).label.text = BaGameStrings.GetString("StageSummaryDefeat:GoldEarnedLabel");
                // The timer is reset after the labels are filled, but only on the first entry. A
                // return from the share popup keeps the elapsed time, so the fade and particles do
                // not replay.
                this.timeElapsed = 0f;
                this.textFaded = false;

                BaDataGameInfo.Start("Guest");
                // The stored score is the data argument for the final prize.
                prizeWon = mainFsm.GetPrizeWon(false, BaDataGameInfo.Score);
                BaDataGameInfo.Stop();
                string textureName = "collectable_" + prizeWon.itemID.ToString();
                Texture mainTexture = LgBaseClass.TryFindTexture(textureName);

                mainFsm.treasureObject.GetComponent<MeshRenderer>().material.mainTexture = mainTexture;
				
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                BaDataGameInfo.Start("Guest");
                // The event records the stage that was reached, which must be read before the
                // reset below.
                parameters.Add("StageNumber", BaDataGameInfo.Stage);
                BaDataGameInfo.Stop();
                BaPersistentFsm.TrackGameEvent("DiedAtStage", parameters);

                BaDataGameInfo.Start("Guest");
                // A defeat sends the next run back to stage 1.
                BaDataGameInfo.Stage = 1;
                BaDataGameInfo.Stop();
				
                BaTitleBarFsm.UpdateTitleBarStats();
				BaPersistentFsm.SaveBesiegedInfo();
               
                this.populated = true;

                LgAudioManager.PlaySfx("EndGameSound");
                GameObject dummy_chest = LgBaseClass.FindGameObject("dummy_chest_moveAll");
                dummy_chest.GetComponent<Animation>().Play();
                GameObject dummy_scroll = LgBaseClass.FindGameObject("dummy_scroll_rotAll");
                dummy_scroll.GetComponent<Animation>().Play();
                // show rainbow
                BaStageSummaryFsm.onlyInstance.RainbowMesh.enabled = true;
                GameObject dummy_rainbow = LgBaseClass.FindGameObject("background_rainbow");
                dummy_rainbow.GetComponent<Animation>().Play();
                // The intro clip plays first and then "idle" is queued to follow it.
                dummy_rainbow.GetComponent<Animation>().PlayQueued("idle");


            }

            // Once a score has been posted, the left button is hidden. The true argument keeps the
            // left label's image.
            string leftbutton = null;
            if (!mainFsm.postedScore) leftbutton = "Share";
            if (BaExperience.levelUp)
            {
                mainFsm.SetButtons(leftbutton, "LEVEL UP!", true);
            }
            else
            {
                mainFsm.SetButtons(leftbutton, "Quests", true);
            }
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
            mainFsm.defeatContainer.setEnabled(false);
        }

        public override bool iGUIClickEvent(iGUIElement caller)
        {
            bool wasClicked = false;
            if (caller.name.Contains("btn_right") || caller.name.Contains("btn_left"))
            {
                if (BaStageSummaryFsm.IsButtonName(caller, "LEVEL UP!"))
                {
                    mainFsm.SwapState(null);
                    LgCore.LoadLevel("LevelUpScreen");
                }
                if (BaStageSummaryFsm.IsButtonName(caller, "Quests"))
                {
                    mainFsm.SwapState(null);
                    LgCore.LoadLevel("QuestScreen");
                }
                if (BaStageSummaryFsm.IsButtonName(caller, "Share"))
                {
                    // Unlike the other buttons, this stays in the same scene and just swaps to the
                    // popup state.
                    mainFsm.SwapState(mainFsm.shareScoreState);
                }
                
                wasClicked = true;
            }
            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogStageDefeat:Title"), BaGameStrings.GetString("HelpDialogStageDefeat:Body"), BaGameStrings.GetString("GenericDialog:Acknowledge"));
                wasClicked = true;
            }
            return wasClicked;
        }
    }
    #endregion

    #region Share Score State

    /// <summary>
    /// Shows a post-score popup and polls it until the player answers, then goes back to
    /// DefeatState.
    /// </summary>
    public class ShareScoreState : LgFsmState
    {
        protected BaStageSummaryFsm mainFsm;
        
        public ShareScoreState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = ((BaStageSummaryFsm)parent);
        }

        public override void DoUpdate()
        {
            // Polled every frame. While the popup has no answer, neither branch runs and the state
            // waits.
            BaPopupDialogueFsm.PopupReturnValue dialogReturn = BaPopupDialogueFsm.QueryPopup(); ;

            if (dialogReturn == BaPopupDialogueFsm.PopupReturnValue.OkHit)
            {
                // The post dialogue is shown only when the social API is available and not busy.
                // If not, the OK branch still goes on below.
                if (LgSocialNetworking.GetApi().IsAvailable() && !LgSocialNetworking.GetApi().IsBusy())
                {
                    BaDataGameInfo.Start("Guest");
                    int score = BaDataGameInfo.Score;
                    BaDataGameInfo.Stop();
                    LgSocialNetworking.GetApi().ShowPostMessageDialogueWithOptions(
                        BaGameStrings.GetString("FacebookWallPost:LinkAddress"),
                        BaGameStrings.GetString("FacebookWallPost:LinkName"),
                        BaGameStrings.GetString("FacebookWallPost:ImageAddress"),
                        BaGameStrings.GetString("FacebookWallPost:Content", LgSocialNetworking.GetApi().GetUserName(), score));
                    BaPersistentFsm.TrackGameEvent("PostedScoreToFacebook", new Dictionary<string, object>());

                    // The quest flag is set only when the daily quest defines WallPostCreated.
                    if (BaDataQuests.DailyQuestArray.IsParam("WallPostCreated")) BaDataQuests.DailyQuestArray.SetParamBool("WallPostCreated", true);
                }

				// Update currencies
				BaStaticArgs.UpdateCurrencies(0, 0, 1);
						
                // Marks the score as posted so that DefeatState, which is already populated, drops
                // the Share button. The currency credit above is applied whether or not the post
                // dialogue was shown.
                mainFsm.postedScore = true;
                mainFsm.SwapState(mainFsm.defeatState);
            }
            if (dialogReturn == BaPopupDialogueFsm.PopupReturnValue.CancelHit)
            {
                // Cancel goes back with postedScore unchanged, so Share is offered again.
                mainFsm.SwapState(mainFsm.defeatState);
            }
        }

        public override void EnterState()
        {
            BaPopupDialogueFsm.DisplayPopup("Post Score",
              "Would you like to post your score to your Facebook wall? You will earn a diamond if you do.",
              "POST", "CANCEL");
        }

        public override void ExitState() { }
    }
    #endregion

    #region Utility Methods

    /// <summary>
    /// The overload leaves the left label's image cleared.
    /// </summary>
    public void SetButtons(string buttonLeftName, string buttonRightName)
    {
        SetButtons(buttonLeftName, buttonRightName, false);
    }

    public void SetButtons(string buttonLeftName, string buttonRightName, bool bShowDiamonds )
    {

        LgiGUICustomElement right = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_right");
        LgiGUICustomElement left = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_left");

        // A null or empty name hides that button, and otherwise the name becomes its label. Labels
        // double as the identifiers checked by IsButtonName.
        if (buttonRightName == null || buttonRightName.Length == 0)
        {
            right.enabled = false;
        }
        else
        {
            right.enabled = true;
            right.label.text = buttonRightName;
        }

        if (buttonLeftName == null || buttonLeftName.Length == 0)
        {
            left.enabled = false;
        }
        else
        {
            left.enabled = true;
            left.label.text = buttonLeftName;
            // The left label keeps its image only when bShowDiamonds is true.
            if (!bShowDiamonds) left.label.image = null;
        }

		// The panel is refreshed and re-enabled, undoing the hiding done in the constructor.
		iGUIElement bottomPanel = LgiGUIManager.GetElement<iGUIElement>("BottomPanel");
		bottomPanel.refreshRect();
		bottomPanel.enabled = true;
    }
    #endregion

    #region Static Helper Methods
    /// <summary>
    /// This is an exact, case-sensitive match against the button's current label text.
    /// </summary>
    public static bool IsButtonName(iGUIElement button, string name)
    {
        return button.label.text == name;

    }
    #endregion
}
