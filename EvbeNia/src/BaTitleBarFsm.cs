/*
 * Drives the title bar display. Start enters MainState and looks up the portrait, labels and
 * progress bar inside the TitleBar container. Each read of BaDataPlayer is wrapped in
 * Start("Guest") and Stop(). MainState.EnterState fills every element from the player data and
 * records the currency totals. UpdateTitleBarStats, reached through a static instance, refreshes
 * the experience bar and raises triggerAnimation. On the next DoUpdate, any currency that grew
 * since the recorded totals counts up on its label, and the player name is kept in step with
 * BaStaticArgs every frame.
 */
using System;
using System.Text;
using UnityEngine;
using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;

public class BaTitleBarFsm : LgFsm
{
    #region Class Members

    /// <summary>
    /// Single live instance. The constructor asserts that none exists yet, and Destroy clears it so
    /// another can be built. UpdateTitleBarStats does nothing while it is null.
    /// </summary>
    static private BaTitleBarFsm onlyInstance;

    private MainState mainState;

    private LgiGUICustomContainer titleBar;

    private iGUI.iGUIImage playerPortrait;
    private iGUI.iGUIImage titleImage;
    private iGUI.iGUIImage feedbackButton;
    private iGUI.iGUIImage optionsButton;
    private iGUI.iGUILabel stoneCurrencyDisplay;
    private iGUI.iGUILabel goldCurrencyDisplay;
    private iGUI.iGUILabel diamondCurrencyDisplay;
    private iGUI.iGUILabel playerLevel;
    private iGUI.iGUILabel playerName;
    private iGUI.iGUIImage currentScreen;
    private iGUI.iGUIProgressBar playerProgress;

    private iGUI.iGUIRoot iguiRoot;

    /// <summary>
    /// Currency totals last shown or targeted. They are the start values of the next count-up and
    /// decide whether it runs, because only an increase animates.
    /// </summary>
    private int lastGoldCount;
    private int lastStoneCount;
    private int lastDiamondCount;

    /// <summary>
    /// Set by UpdateTitleBarStats. MainState.DoUpdate consumes it and clears it on its next update.
    /// </summary>
    public bool triggerAnimation; // Flag to determine whether we should update the player stats

    #endregion Class Members

    #region Constructors

    public BaTitleBarFsm(string name) : base(name)
    {
        LgBaseClass.DebugAssert(onlyInstance == null, "Can't create multiple BaTitleBarFsm");
        onlyInstance = this;

        this.mainState = new MainState(this);
    }

    #endregion Constructors

    #region Overridden Functions

    /// <summary>
    /// Clearing the static reference lets the asserting constructor accept a new instance
    /// afterwards.
    /// </summary>
    public override void Destroy()
    {
        onlyInstance = null;

        base.Destroy();
    }

    public override void Start()
    {
        base.Start();

        this.SwapState(this.mainState);

        this.triggerAnimation = false;

        // The child lookups that follow are scoped to this container, so it must be found first.
        this.titleBar = LgiGUIManager.GetElement<LgiGUICustomContainer>("TitleBar");

        this.playerPortrait     = LgiGUIManager.GetElement<iGUI.iGUIImage>("img_PlayerPortrait",    this.titleBar);
        this.titleImage         = LgiGUIManager.GetElement<iGUI.iGUIImage>("img_TitleImage",        this.titleBar);
        this.feedbackButton     = LgiGUIManager.GetElement<iGUI.iGUIImage>("img_FeedbackButton",    this.titleBar);
        this.optionsButton      = LgiGUIManager.GetElement<iGUI.iGUIImage>("img_OptionsButton",     this.titleBar);
        this.stoneCurrencyDisplay   = LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_Stone",         this.titleBar);
        this.goldCurrencyDisplay    = LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_Gold",          this.titleBar);
        this.diamondCurrencyDisplay = LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_Diamond",       this.titleBar);
        this.playerLevel        = LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_PlayerLevel",       this.titleBar);
        this.playerName         = LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_PlayerName",        this.titleBar);
        this.currentScreen      = LgiGUIManager.GetElement<iGUI.iGUIImage>("img_CurrentScreen",     this.titleBar);
        this.playerProgress     = LgiGUIManager.GetElement<iGUI.iGUIProgressBar>("prb_PlayerLevelProgress", this.titleBar);

        this.iguiRoot = LgBaseClass.FindGameObject("iGUI Root").GetComponent<iGUI.iGUIRoot>();
    }
    #endregion Overridden Functions

    #region Fsm and State Overridden Functions
    #endregion Fsm and State

    #region Class Functions

    /// <summary>
    /// Only the experience bar is refreshed here. Its max becomes the current level requirement and
    /// its value the player's experience, and refreshRect redraws it. Currency labels change later,
    /// through the animations started by triggerAnimation.
    /// </summary>
    public static void UpdateTitleBarStats()
    {
        if (onlyInstance != null)
        {
            BaDataPlayer.Start("Guest");

            onlyInstance.triggerAnimation = true;

            onlyInstance.playerProgress.max = BaExperience.GetCurrentLevelReq();
            onlyInstance.playerProgress.value = BaDataPlayer.Experience;
			onlyInstance.playerProgress.refreshRect();

            BaDataPlayer.Stop();
        }
    }

    #endregion Class Functions

    #region Fsm States

    private class MainState : LgFsmState
    {
        protected BaTitleBarFsm mainFsm;
        private float deltaTime;

        private Int32 requestID;

        private AnimData goldAnim;
        private AnimData stoneAnim;
        private AnimData diamondAnim;

        public MainState(LgFsm parent) : base(parent)
        {
            this.mainFsm = (BaTitleBarFsm)parent;
        }

        public override void DoUpdate()
        {
            if (mainFsm.triggerAnimation)
            {
                BaDataPlayer.Start("Guest");

                // Durations come from integer division of the gain, so they step in whole seconds
                // before clamping. For example, gold 300→1800 gives 1500/500 = 3, so 3 s, while
                // 300→500 gives 0, which clamps to 1 s. Stone divides by 100 and diamonds by 20,
                // each with a 0.75 s floor. Because the floor is above zero, the fraction in
                // UpdateAnim never divides by zero.
                goldAnim.InitAnim(mainFsm.lastGoldCount, BaDataPlayer.Gold, Mathf.Clamp((BaDataPlayer.Gold - mainFsm.lastGoldCount) / 500, 1.0f, 3.0f));
                stoneAnim.InitAnim(mainFsm.lastStoneCount, BaDataPlayer.Stone, Mathf.Clamp((BaDataPlayer.Stone - mainFsm.lastStoneCount) / 100, 0.75f, 3.0f));
                diamondAnim.InitAnim(mainFsm.lastDiamondCount, BaDataPlayer.Diamonds, Mathf.Clamp((BaDataPlayer.Diamonds - mainFsm.lastDiamondCount) / 20, 0.75f, 3.0f));

                // The new totals become the baseline at once. A second trigger before this
                // count-up ends therefore restarts from the previous target, not from the value
                // currently on screen.
                BaTitleBarFsm.onlyInstance.lastGoldCount = BaDataPlayer.Gold;
                BaTitleBarFsm.onlyInstance.lastStoneCount = BaDataPlayer.Stone;
                BaTitleBarFsm.onlyInstance.lastDiamondCount = BaDataPlayer.Diamonds;

                BaDataPlayer.Stop();

                mainFsm.triggerAnimation = false;
            }

            // The animations advance every frame whether or not a trigger happened. Idle ones
            // return immediately.
            goldAnim.UpdateAnim(GetDeltaTime());
            stoneAnim.UpdateAnim(GetDeltaTime());
            diamondAnim.UpdateAnim(GetDeltaTime());

            // The name label is compared each frame and written only when BaStaticArgs holds a
            // different name.
            if (this.mainFsm.playerName.label.text != BaStaticArgs.CurrentPlayerName)
            {
                this.mainFsm.playerName.label.text = BaStaticArgs.CurrentPlayerName;
            }
        }
        public override void EnterState()
        {
            this.requestID = -1;

            this.goldAnim = new AnimData("lbl_Gold");
            this.stoneAnim = new AnimData("lbl_Stone");
            this.diamondAnim = new AnimData("lbl_Diamond");

            BaDataPlayer.Start("Guest");

            // The portrait texture is looked up by the player's icon name, and the image is then
            // enabled.
            LgiGUIManager.GetElement<iGUI.iGUIImage>("img_PlayerPortrait").image = LgBaseClass.FindTexture(BaDataPlayer.IconName);
            LgiGUIManager.GetElement<iGUI.iGUIImage>("img_PlayerPortrait").enabled = true;

            this.mainFsm.playerName.label.text = BaStaticArgs.CurrentPlayerName;
            this.mainFsm.playerLevel.label.text = BaGameStrings.GetString("TitleBar:Level", BaDataPlayer.Level.ToString());
            this.mainFsm.playerLevel.labelColor = new Color(0.8f, 0.8f, 0.0f);

            // Seeds the baseline so the first trigger animates from the same values these labels
            // show on entry.
            BaTitleBarFsm.onlyInstance.lastGoldCount = BaDataPlayer.Gold;
            BaTitleBarFsm.onlyInstance.lastStoneCount = BaDataPlayer.Stone;
            BaTitleBarFsm.onlyInstance.lastDiamondCount = BaDataPlayer.Diamonds;

            this.mainFsm.playerProgress.max = BaExperience.GetCurrentLevelReq();
            this.mainFsm.playerProgress.value = BaDataPlayer.Experience;

            BaDataPlayer.Stop();

            // The initial totals are written directly, without animation.
            this.mainFsm.stoneCurrencyDisplay.label.text = BaTitleBarFsm.onlyInstance.lastStoneCount.ToString();
            this.mainFsm.goldCurrencyDisplay.label.text = BaTitleBarFsm.onlyInstance.lastGoldCount.ToString();
            this.mainFsm.diamondCurrencyDisplay.label.text = BaTitleBarFsm.onlyInstance.lastDiamondCount.ToString();
        }
        public override void ExitState()
        {
        }

        /// <summary>
        /// Count-up animation for one currency label. The constructor finds the label under
        /// BaTitleBarFsm.onlyInstance.titleBar, so the title bar's Start must have assigned that
        /// container before the state is entered.
        /// </summary>
        private class AnimData
        {
            private bool isAnimating;
            private float animationDuration;
            private float animationElapsedTime;
            private Int32 startAmount, newAmount;
            private iGUI.iGUILabel animationTarget;

            public AnimData(string label)
            {
                this.isAnimating = false;
                this.animationDuration = 0.0f;
                this.animationElapsedTime = 0.0f;
                this.startAmount = 0;
                this.newAmount = 0;
                this.animationTarget = LgiGUIManager.GetElement<iGUI.iGUILabel>(label, BaTitleBarFsm.onlyInstance.titleBar);
            }

            public void UpdateAnim(float deltaTime)
            {
                if (this.isAnimating)
                {
                    // Increment our elapsed time per frame
                    this.animationElapsedTime += deltaTime;

                    // Split up the interpolation into a seperate var so we know exactly when to count the label up 
                    // during the animation
                    var newLabel = (int)LgMath.InterpOnType(EvbeNia.InterpType.Coserp, this.startAmount, this.newAmount, Mathf.Clamp01(this.animationElapsedTime / this.animationDuration));

                    // Set the label text to the new interpolated value
                    this.animationTarget.label.text = newLabel.ToString();

                    // The label is scaled each frame while the count runs, and the scale is reset
                    // to 1 once the target is reached.
                    this.animationTarget.scaleTo(1.5f, 1.0f, 0.0f, this.animationElapsedTime);

                    // Once we have finished our animation, reset everything
                    if (newLabel == this.newAmount)
                    {
                        // Finishing depends on the truncated interpolated value equalling the
                        // target. Once elapsed time passes the duration, Clamp01 holds the
                        // fraction at 1.
                        this.isAnimating = false;
                        this.animationTarget.scale = new Vector2(1.0f, 1.0f);
                    }
                }
            }

            /// <summary>
            /// Only an increase starts a count-up. An equal or lower value, such as 1000→900, shows
            /// 900 at once and stops any running animation.
            /// </summary>
            public void InitAnim(int currentAmount, int newAmount, float animDuration)
        {
            if (newAmount > currentAmount)
            {
                this.animationElapsedTime = 0.0f;
                this.animationDuration = animDuration;
                this.startAmount = currentAmount;
                this.newAmount = newAmount;

                this.isAnimating = true;
            }
            else
            {
                this.animationTarget.label.text = newAmount.ToString();

                this.isAnimating = false;
            }
        }
        }
    }
    #endregion Fsm States
}
