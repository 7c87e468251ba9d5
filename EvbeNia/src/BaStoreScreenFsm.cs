/*
 * Runs the store screen as a state machine with three tabs: upgrades, weapons (consumables) and an
 * in-app coin store. Each tab has a load state that builds its list entries and an idle state that
 * handles clicks. Start sets the bottom buttons, loads icon scenes and passes control to
 * DoneLoadingState, which opens whichever tab the checkbox group has selected. The idle states
 * route tab changes through matching iGUIValueChangeEvent code, where the loadUpgradeStore and
 * loadCoinStore flags send an already built tab straight to its idle state. The coin tab creates a
 * Landevo session, requests the store tree, then fills offers and initialises the purchase
 * manager, and any failure leads to CoinStoreUnreachableState. BaDataUpgrade and BaDataConsumables
 * records are read between Start and Stop calls, and CreateUpgradeSO and CreateConsumableSO expect
 * the matching record to be open when called.
 */
using UnityEngine; 
using System;
using System.Collections;
using System.Collections.Generic;

using iGUI;

using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;
using EvbeNia.ExternalIntegration;
using EvbeNia.ExternalIntegration.LandevoResources;

using EvbeNia.HelperStates;
using EvbeNia.LGJSON;

/// <summary>
/// Only one instance may exist at a time: the constructor asserts that onlyInstance is null and
/// Destroy clears it, so an earlier screen must be destroyed before a new one is built. The nested
/// states reach this object through their mainFsm field and read its private state fields to pick
/// their transitions.
/// </summary>
public class BaStoreScreenFsm : LgFsm
{
    /// <summary>
    /// Holds the live store screen from construction until Destroy.
    /// </summary>
    public static BaStoreScreenFsm onlyInstance;

    /// <summary>
    /// One instance of each state is built in the constructor and reused on every swap. Per-visit
    /// fields inside a state therefore have to be reset in its EnterState, as the load and idle
    /// states do with their lists and flags.
    /// </summary>
    private BaStoreScreenFsm.DoneLoadingState                doneLoadingState;
    private BaStoreScreenFsm.WeaponStoreLoadState            weaponStoreLoadState;
    private BaStoreScreenFsm.WeaponStoreIdleState            weaponStoreIdleState;
    private BaStoreScreenFsm.UpgradeStoreLoadState           upgradeStoreLoadState;
    private BaStoreScreenFsm.UpgradeStoreIdleState           upgradeStoreIdleState;
    private BaStoreScreenFsm.CoinStoreLoadState               coinStoreLoadState;
    private BaStoreScreenFsm.SessionCreateState              sessionCreateState;
    private BaStoreScreenFsm.CoinStoreRequestState            coinStoreRequestState;
    private BaStoreScreenFsm.CoinStoreUnreachableState       coinStoreUnreachableState;
    private BaStoreScreenFsm.CoinStoreIdleState               coinStoreIdleState;

    #region Variables

    /// <summary>
    /// Created by SessionCreateState when a session is requested. CoinStoreRequestState reuses it
    /// for the store-tree request and CoinStoreLoadState reads the returned items from it. The
    /// timeout path sets it back to null.
    /// </summary>
    protected LgLANDEVO         landevoRequest;
    /// <summary>
    /// Set to -1 before and after session creation, then to the id returned by
    /// Request_GetStoreTree. CoinStoreRequestState logs a warning if it is not -1 when a new tree
    /// request starts.
    /// </summary>
    protected int           requestId;
    /// <summary>
    /// True until CoinStoreRequestState is entered. After that, selecting the coin tab goes to
    /// CoinStoreIdleState instead of creating a new session, even if that request later failed.
    /// </summary>
    protected bool          loadCoinStore;
    /// <summary>
    /// While true, selecting the upgrade tab rebuilds every upgrade entry through
    /// UpgradeStoreLoadState. It is cleared at the end of that state's PopulateStore, and
    /// afterwards the tab goes straight to the idle state.
    /// </summary>
    protected bool          loadUpgradeStore;

    /// <summary>
    /// Created empty, with capacity equal to the consumable count. Capacity adds no elements, so
    /// Count stays 0 until items are added.
    /// </summary>
    protected List<bool>    weaponDisplayFlags;
    

    #endregion

    private iGUIContainer loadingOverlay;     

    /// <summary>
    /// The order matters here. The singleton assert comes first, and every state object is built
    /// before any swap can reference it. Both load flags start true so the first visits to the
    /// upgrade and coin tabs build their contents. The GUI manager is initialised before the title
    /// bar FSM starts.
    /// </summary>
    public BaStoreScreenFsm ()
        : base("BaStoreScreenFsm")
    {
        LgBaseClass.DebugAssert(onlyInstance == null, "this should be null");
        onlyInstance = this;

        // Each state keeps this FSM as its parent and casts it back to BaStoreScreenFsm in its own
        // constructor.
        this.doneLoadingState            = new BaStoreScreenFsm.DoneLoadingState(this);
        this.weaponStoreLoadState        = new BaStoreScreenFsm.WeaponStoreLoadState(this);
        this.weaponStoreIdleState        = new BaStoreScreenFsm.WeaponStoreIdleState(this);
        this.upgradeStoreLoadState       = new BaStoreScreenFsm.UpgradeStoreLoadState(this);
        this.upgradeStoreIdleState       = new BaStoreScreenFsm.UpgradeStoreIdleState(this);
        this.coinStoreLoadState           = new BaStoreScreenFsm.CoinStoreLoadState(this);
        this.coinStoreIdleState           = new BaStoreScreenFsm.CoinStoreIdleState(this);
        this.coinStoreRequestState        = new BaStoreScreenFsm.CoinStoreRequestState(this);
        this.coinStoreUnreachableState    = new BaStoreScreenFsm.CoinStoreUnreachableState(this);
        this.sessionCreateState          = new BaStoreScreenFsm.SessionCreateState(this);
        this.loadCoinStore                = true;
        this.loadUpgradeStore             = true;
        this.weaponDisplayFlags          = new List<bool>(BaDataConsumables.GetObjectCount());

        LgiGUIManager.Init();

        BaPersistentMenuAudioFsm.LoadAssets();
        BaPersistentMenuAudioFsm.MusicResume();

        // start title bar
        BaTitleBarFsm titleBarFsm = new BaTitleBarFsm("BaTitleBarFsm");
        // The title bar runs as its own FSM; the purchase handlers below call UpdateTitleBarStats
        // to refresh it after currencies change.
        titleBarFsm.Start();

    }

    /// <summary>
    /// Releases the purchase manager that CoinStoreLoadState.PopulateStore initialises. Clears
    /// onlyInstance so that a later constructor passes its assert. base.Destroy runs last.
    /// </summary>
    public override void Destroy()
    {
        LgPurchaseManager.GetApi().UnInit();
        onlyInstance = null;
        base.Destroy();
    }

    /// <summary>
    /// Registers with the FSM manager, sets the bottom buttons from the entry menu, decides whether
    /// the debug button is usable, and marks the store as visited for the Guest player. It then
    /// starts the additive icon load with the loading indicator showing, and
    /// DoneLoadingState.EnterState hides that indicator again.
    /// </summary>
    public override void Start ()
    {
        LgFsmManager.onlyInstance.AddListener(this);

        // When coming from a stage summary, the stage number decides the buttons. Stage 1 shows
        // only a Menu button and forces tab 0 (upgrades). Any other stage shows Menu on the left
        // and Next Stage on the right. Any other entry menu gets the Menu-only layout.
        if ( BaStaticArgs.EntryMenu == BaStaticArgs.MENU.StageSummary )
        {
            // The Guest record is open only long enough to read Stage, then closed.
            BaDataGameInfo.Start("Guest");
            int currentStage = BaDataGameInfo.Stage;
            BaDataGameInfo.Stop();

            if ( currentStage == 1 )
            {
                SetButtons(null, "Menu");
                LgiGUIManager.GetElement<iGUICheckboxGroup>("1-chk_TabButtons").selectOption(0);
            }
            else
            {
                SetButtons("Menu", "Next Stage");
            }
        }
        else
        {
            SetButtons(null, "Menu");
        }

        // The debug button is enabled when cheats are on and the online custom parameter DebugMenu
        // is exactly "true", or when running in the editor. Otherwise it is disabled.
        string debugMenuOnline = LgOnlineManager.GetCustomParam("DebugMenu");

        if ( LgDebugManager.IsCheatsEnabled() && debugMenuOnline != null && debugMenuOnline == "true")
        {
            LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled(true);
        }
        else if ( LgCore.IsEditor() )
        {
            LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled(true);
        }
        else
        {
            LgiGUIManager.GetElement<iGUIButton>("DebugMenu").setEnabled(false);
        }

        // Looked up once per Start by its element name; the reference is kept on the FSM.
        loadingOverlay = LgiGUIManager.GetElement<iGUIContainer>("LoadingOverlay");
        LgiGUIManager.onlyInstance.AddListener(this);
        
        // HasEverVisitedStore is written between Start and Stop on the Guest record. Every BaData
        // record in this screen uses the same open, assign, close pattern.
        BaDataPlayer.Start("Guest");
        BaDataPlayer.HasEverVisitedStore = true;
        BaDataPlayer.Stop();

        LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);

        // The additive load state receives this FSM, doneLoadingState and three additive scene
        // names. The loading indicator turned on just above stays visible until
        // DoneLoadingState.EnterState turns it off.
        this.SwapState(new LgAdditiveLoadState(this, this.doneLoadingState, "upgrades_icons_additive", "consumables_icons_additive", "currency_icons_additive"));
    }


    #region Button Control
    /// <summary>
    /// A null or empty name disables that button; otherwise the button is enabled and its label
    /// set. HandleBottomButtons later chooses the action by label text, so only the exact names
    /// "Menu" and "Next Stage" do anything when clicked.
    /// </summary>
    public void SetButtons ( string buttonLeftName, string buttonRightName )
    {
        iGUICustomElement rightButton   = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_right");
        iGUICustomElement leftButton    = LgiGUIManager.GetElement<LgiGUICustomElement>("btn_left");

        if ( buttonRightName == null || buttonRightName.Length == 0 )
        {
            rightButton.enabled         = false;
        }
        else
        {
            rightButton.enabled         = true;
            rightButton.label.text      = buttonRightName;
        }

        if ( buttonLeftName == null || buttonLeftName.Length == 0 )
        {
            leftButton.enabled          = false;
        }
        else
        {
            leftButton.enabled          = true;
            leftButton.label.text       = buttonLeftName;
        }
    }

    /// <summary>
    /// Compares the visible label text with the given name using ordinal string equality, so the
    /// case must match. The element's own name plays no part.
    /// </summary>
    public static bool IsButtonName ( iGUIElement button, string name )
    {
        return button.label.text == name;
    }

    /// <summary>
    /// Common button handling code used on both the store AND Game stat screen, due to it not being an fsm itself.
    /// </summary>
    /// <param name="elt"></param>
    /// <returns></returns>
    public static bool HandleBottomButtons(iGUIElement elt)
    {
        // Any element whose name contains btn_right or btn_left counts as handled, even if its
        // label matches neither action, so the idle states stop processing that click. Menu loads
        // TitleScreen and Next Stage calls StartNextStage; both checks run, but one label cannot
        // match both.
        bool handledButton      = false;

        if ( elt.name.Contains("btn_right") || elt.name.Contains("btn_left") )
        {
            if ( IsButtonName(elt, "Menu") )
            {
                LgCore.LoadLevel("TitleScreen");
            }
            if ( IsButtonName(elt, "Next Stage") )
            {
                BaStaticArgs.StartNextStage();
            }
            handledButton       = true;
        }

        return handledButton;
    }
    #endregion

    /// <summary>
    /// Loop through all the short currencies, and ask them if they want to go to the offer wall.
    /// </summary>
    /// <param name="shortCurrencies"></param>
    public void ShowCurrencyShortPopup(string[] shortCurrencies)
    {
        // Joins the names with commas and a final " and ". For {"Gold","Stone","Diamonds"}: i=0
        // adds Gold, i=1 adds ", Stone", i=2 adds " and Diamonds", giving "You need more Gold,
        // Stone and Diamonds". A single name gets no separator, and an empty array leaves only the
        // fixed text around nothing.
        string message      = "You need more ";

        for ( int i = 0; i < shortCurrencies.Length; i ++ )
        {
            if ( shortCurrencies.Length > 1 )
            {
                if ( i == shortCurrencies.Length - 1 )
                {
                    message        += " and ";
                }
                else if ( i != 0 )
                {
                    message        += ", ";
                }
            }

            message     += shortCurrencies[i];
        }

        message         += " in order to afford this purchase. Would you like to get more?";

        // The Yes/No answer is read later by the caller's DoUpdate through QueryPopup, which is
        // why callers set their popup flag right after this call.
        BaPopupDialogueFsm.DisplayPopup("Cannot Afford This Purchase", message, "Yes", "No");
    }

    /// <summary>
    /// Logs all direct children of the element first, then recurses into each child. The output
    /// therefore lists one level of a subtree at a time rather than a single indented tree.
    /// </summary>
    private void PrintChildrenOfiGUIElement(iGUIElement elementToPrint)
    {
        foreach (iGUIElement child in elementToPrint.items)
        {
            LgBaseClass.DebugLog("child of " + elementToPrint.name + ": " + child.name);
        }

		foreach (iGUIElement child in elementToPrint.items)
		{
			PrintChildrenOfiGUIElement(child);
		}
    }

	/// <summary>
	/// Gold, Stone and Diamonds are each shown with their cost only when that cost is above zero,
	/// and hidden otherwise. An item priced only in Diamonds therefore shows a single label. The
	/// labels are looked up by name inside the given container, and its layout is refreshed at the
	/// end.
	/// </summary>
	private void SetLabelCosts(Item itemCosts, iGUIContainer upgrade)
	{
		iGUILabel goldCost = LgiGUIManager.GetElement<iGUILabel>("lbl_Gold", upgrade);
		iGUILabel stoneCost = LgiGUIManager.GetElement<iGUILabel>("lbl_Stone", upgrade);
		iGUILabel diamondCost = LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", upgrade);

		if (itemCosts.GetCurrencyCost("Gold") > 0)
		{
			goldCost.label.text = itemCosts.GetCurrencyCost("Gold").ToString();
			goldCost.enabled = true;
		}
		else
		{
			goldCost.enabled = false;
		}

		if (itemCosts.GetCurrencyCost("Stone") > 0)
		{
			stoneCost.label.text = itemCosts.GetCurrencyCost("Stone").ToString();
			stoneCost.enabled = true;
		}
		else
		{
			stoneCost.enabled = false;
		}

		if (itemCosts.GetCurrencyCost("Diamonds") > 0)
		{
			diamondCost.label.text = itemCosts.GetCurrencyCost("Diamonds").ToString();
			diamondCost.enabled = true;
		}
		else
		{
			diamondCost.enabled = false;
		}

		upgrade.refreshRect();
	}

	/// <summary>
	/// One diamond plus one for each full hour left. 3599 s gives 1, 5400 s gives 1 + 1 = 2, and
	/// 7200 s gives 3. A negative remainder such as -10 s floors to -1 and gives 0.
	/// </summary>
	protected double CalculateDiamondCost(double timeRemaining)
	{
		return 1 + Math.Floor(timeRemaining / 3600);
	}

    /// <summary>
    /// Builds a JSON item with a single Diamonds currency whose value is
    /// CalculateDiamondCost(timeRemaining). This lets the speed-up price go through the same Item
    /// and SetLabelCosts path as normal prices. Only Value is computed; every other field is a
    /// fixed literal.
    /// </summary>
    protected string DiamondCostJSON(double timeRemaining)
    {

        string requestResults =
        @"{
    ""Id"": 0,
    ""Type"": 2,
    ""DisplayName"": """",
    ""StoreImageUrl"": """",
    ""Attributes"": [
        {
            ""Id"": 1,
            ""ItemId"": 2,
            ""Type"": 2,
            ""Name"": ""AttributeId=3899"",
            ""CurrencyAction"": 1,
            ""IsDefaultCurrencyForAction"": true,
            ""Currencies"": [
                {

                    ""Id"": 12,
                    ""Value"": " + CalculateDiamondCost(timeRemaining).ToString() +
                @",
                    ""AlternateId"": ""Diamonds""
                }
            ]
        }
    ],
    ""Description"": """"
}";
        return requestResults;

    }


    /// <summary>
    /// Returns true only if every named upgrade is in the BUILT phase; an empty array gives true.
    /// The loop does not stop at the first failure, but each Start is still matched by a Stop.
    /// </summary>
    protected bool CheckWeaponAvailability ( string[] prereqs )
    {
        bool result = true;

        foreach (string prereq in prereqs)
        {
            BaDataUpgrade.Start(prereq);

            if ( BaDataUpgrade.BuildPhase != BaDataUpgrade.BUILT )
            {
                result = false;
            }

            BaDataUpgrade.Stop();
        }
        return result;
    }

    /// <summary>
    /// Expects the caller to have opened the BaDataConsumables record for this item, because names,
    /// count and lock state come from it. A new list entry is created and filled only when
    /// guiElement is null. An existing entry keeps its labels and only has its lock state
    /// re-checked.
    /// </summary>
    protected iGUIContainer CreateConsumableSO(Item landevoConsumable, iGUIListBox consumableParent, iGUIContainer guiElement)
    {
        iGUIContainer consumable = guiElement;
        if (consumable == null)
        {
            // New entries are inserted with sort key 0 and named after the consumable record.
            // PopulateStore and the buy handler find them again by that name.
            consumable = (iGUIContainer)LgiGUIManager.AddSmartObject("Consumable", consumableParent, 0);
            consumable.name = BaDataConsumables.Name;

            // The count in brackets is written here only on creation. After a purchase, the buy
            // handler rewrites this label itself.
            LgiGUIManager.GetElement<iGUILabel>("ConsumableName", consumable).label.text = landevoConsumable.Name + " (" + BaDataConsumables.Count + ")";
            LgiGUIManager.GetElement<iGUILabel>("ConsumableDescription", consumable).label.text = landevoConsumable.Description;

            double valueGold = landevoConsumable.GetCurrencyCost("Gold");
            string    valueGoldString = valueGold.ToString();
            LgiGUIManager.GetElement<iGUILabel>("lbl_Gold", consumable).label.text = valueGoldString;
            // A cost is hidden only when its text is exactly "0". Any other value, such as "0.5",
            // stays visible.
            if (valueGoldString == "0")
            {
                LgiGUIManager.GetElement<iGUILabel>("lbl_Gold", consumable).setEnabled(false);
            }
            string valueStone = landevoConsumable.GetCurrencyCost("Stone").ToString();
            LgiGUIManager.GetElement<iGUILabel>("lbl_Stone", consumable).label.text = valueStone;
            if (valueStone == "0")
            {
                LgiGUIManager.GetElement<iGUILabel>("lbl_Stone", consumable).setEnabled(false);
            }
            string valueDiamond = landevoConsumable.GetCurrencyCost("Diamonds").ToString();
            LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", consumable).label.text = valueDiamond;
            if (valueDiamond == "0")
            {
                LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", consumable).setEnabled(false);
            }

            // The buy button carries the consumable record name in userData. WeaponStoreIdleState
            // uses it to reopen the record when the button is clicked.
            LgiGUIManager.GetElement<LgiGUICustomElement>("btn_BuyButton", consumable).label.text = "Buy " + (landevoConsumable.GetAttributeValueSafe("Quantity")).ToString();
            LgiGUIManager.GetElement<LgiGUICustomElement>("btn_BuyButton", consumable).userData = BaDataConsumables.Name;

            // Texture names follow the pattern consumables_<ItemID>.
            LgiGUIManager.GetElement<iGUIImage>("ConsumableImage", consumable).image = LgBaseClass.FindTexture("consumables_" + landevoConsumable.ItemID.ToString());

        }
        // Locking is evaluated only while PrereqsMet is false. Once the prerequisites pass,
        // PrereqsMet is stored as true and later calls skip this block, so the entry stays
        // unlocked. The Prereqs attribute is '#'-separated: "A#B" is checked as two names, and
        // empty pieces are dropped.
        if (!BaDataConsumables.PrereqsMet)
        {
            if (BaDataConsumables.CheckWeaponAvailability(landevoConsumable.GetAttributeValue("Prereqs").Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                BaDataConsumables.PrereqsMet = true;
                LgiGUIManager.GetElement<LgiGUICustomContainer>("si_enabled", consumable).setEnabled(true);
                LgiGUIManager.GetElement<LgiGUICustomContainer>("si_locked", consumable).setEnabled(false);
                LgiGUIManager.GetElement<iGUIContainer>("ctn_LockedOverlay", consumable).setEnabled(false);
                LgiGUIManager.GetElement<iGUIImage>("ConsumableImage", consumable).backgroundColor = Color.white;
                LgiGUIManager.GetElement<iGUIContainer>("ctn_LockedStatus", consumable).setEnabled(false);
                LgiGUIManager.GetElement<iGUILabel>("lbl_LockedText", consumable).label.text = "";
                LgiGUIManager.GetElement<LgiGUICustomElement>("btn_BuyButton", consumable).setEnabled(true);
                // Unlocked entries get order 0 and locked ones order 1, which places available
                // weapons ahead of locked ones.
                consumable.setOrder(0);
            }
            else
            {
                LgiGUIManager.GetElement<LgiGUICustomContainer>("si_enabled", consumable).setEnabled(false);
                LgiGUIManager.GetElement<LgiGUICustomContainer>("si_locked", consumable).setEnabled(true);
                LgiGUIManager.GetElement<iGUIContainer>("ctn_LockedOverlay", consumable).setEnabled(true);
                LgiGUIManager.GetElement<iGUIImage>("ConsumableImage", consumable).backgroundColor = Color.grey;
                LgiGUIManager.GetElement<iGUIContainer>("ctn_LockedStatus", consumable).setEnabled(true);
                LgiGUIManager.GetElement<iGUILabel>("lbl_LockedText", consumable).label.text = "Locked! Requires " + BaDataConsumables.RequirementString + " to Unlock";
                LgiGUIManager.GetElement<LgiGUICustomElement>("btn_BuyButton", consumable).setEnabled(false);
                consumable.setOrder(1);
            }
        }
        

        return consumable;
    }

    /// <summary>
    /// Expects BaDataUpgrade to be open on the matching upgrade. The entry is created when
    /// guiElement is null. Name, description and the visibility of every part are then refreshed
    /// for the current BuildPhase, so the method can be called again whenever the phase changes.
    /// </summary>
    protected iGUIContainer CreateUpgradeSO(Item landevoUpgrade, iGUIListBox upgradeParent, iGUIContainer guiElement)
    {
        iGUIContainer upgrade = guiElement;
        if (upgrade == null)
        {
            upgrade = (iGUIContainer)LgiGUIManager.AddSmartObject("Upgrade", upgradeParent, 0);
            upgrade.name = BaDataUpgrade.Name;
        }

        LgiGUIManager.GetElement<iGUILabel>("UpgradeName", upgrade).label.text = landevoUpgrade.Name;
        LgiGUIManager.GetElement<iGUILabel>("UpgradeDescription", upgrade).label.text = landevoUpgrade.Description;
        // The entry's order is the numeric BuildPhase, so entries group by phase in the list.
        upgrade.order = BaDataUpgrade.BuildPhase;

        iGUICustomElement buyButton = LgiGUIManager.GetElement<LgiGUICustomElement>("BuyButton", upgrade);
        iGUIImage upgradeImage = LgiGUIManager.GetElement<iGUIImage>("UpgradeImage", upgrade);
        iGUICustomContainer unlockedContainer = LgiGUIManager.GetElement<iGUICustomContainer>("si_enabled", upgrade);
        iGUICustomContainer lockedContainer = LgiGUIManager.GetElement<iGUICustomContainer>("si_locked", upgrade);
        iGUIContainer lockedOverlay = LgiGUIManager.GetElement<iGUIContainer>("ctn_LockedOverlay", upgrade);
        iGUIContainer lockedStatus = LgiGUIManager.GetElement<iGUIContainer>("ctn_LockedStatus", upgrade);
        iGUIContainer builtOverlay = LgiGUIManager.GetElement<iGUIContainer>("ctn_BuiltOverlay", upgrade);
        iGUIContainer costs = LgiGUIManager.GetElement<iGUIContainer>("ctn_Costs", upgrade);
        iGUIContainer construction = LgiGUIManager.GetElement<iGUIContainer>("ctn_UpgradeProgress", upgrade);

		

        switch (BaDataUpgrade.BuildPhase)
        {
            // Buildable: the buy button carries the entry name for the click handler, and the
            // item's normal gold, stone and diamond prices are shown.
            case BaDataUpgrade.AVAILABLE:
                // can build
                buyButton.setEnabled(true);
                buyButton.userData = upgrade.name;
                buyButton.label.text = "BUILD";
                upgradeImage.backgroundColor = Color.white;
                lockedOverlay.setEnabled(false);
                lockedStatus.setEnabled(false);
                unlockedContainer.setEnabled(true);
                lockedContainer.setEnabled(false);
                builtOverlay.setEnabled(false);
                costs.setEnabled(true);
                SetLabelCosts(landevoUpgrade, upgrade);
                construction.setEnabled(false);
                break;
            // Under construction: the same button becomes FINISH NOW, and the cost area shows a
            // speed-up price in diamonds instead of the item's own prices.
            case BaDataUpgrade.BUILDING:
                // builiding
                buyButton.setEnabled(true);
                buyButton.userData = upgrade.name;
                buyButton.label.text = "FINISH NOW";
                upgradeImage.backgroundColor = Color.white;
                lockedOverlay.setEnabled(false);
                lockedStatus.setEnabled(false);
                unlockedContainer.setEnabled(true);
                lockedContainer.setEnabled(false);
                builtOverlay.setEnabled(false);
                costs.setEnabled(true);

                // Set diamond value
                double timeRemaining = double.Parse(landevoUpgrade.GetAttributeValue("TimeToBuild")) - BaDataUpgrade.TimeElapsed;
                string item = DiamondCostJSON(timeRemaining);
                Item SpeedUpItem = new Item(new JSONObject(item));

				SetLabelCosts(SpeedUpItem, upgrade);
				// Forced visible after SetLabelCosts, which hides any cost of zero or less. The
				// diamond price reaches 0 once the remaining time becomes negative.
				LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", upgrade).enabled = true;
                construction.setEnabled(true);
                break;
            // Built: no purchase is possible, the built overlay shows, and costs are hidden.
            case BaDataUpgrade.BUILT:
                // built
                buyButton.setEnabled(false);
                upgradeImage.backgroundColor = Color.white;
                lockedOverlay.setEnabled(false);
                lockedStatus.setEnabled(false);
                unlockedContainer.setEnabled(true);
                lockedContainer.setEnabled(false);
                builtOverlay.setEnabled(true);
                costs.setEnabled(false);
                construction.setEnabled(false);
                break;
            // Locked: prices are still shown, but the button is disabled and the lock text names
            // FinalBuildRequirement.
            case BaDataUpgrade.LOCKED:
                // locked
                buyButton.setEnabled(false);
                buyButton.label.text = "BUILD";
                upgradeImage.backgroundColor = Color.gray;
                lockedOverlay.setEnabled(true);
                lockedStatus.setEnabled(true);
                unlockedContainer.setEnabled(false);
                lockedContainer.setEnabled(true);
                builtOverlay.setEnabled(false);
                LgiGUIManager.GetElement<iGUILabel>("lbl_LockedText", upgrade).label.text = "LOCKED! Requires " + BaDataUpgrade.FinalBuildRequirement + " to Unlock";
                costs.setEnabled(true);
                SetLabelCosts(landevoUpgrade, upgrade);
                construction.setEnabled(false);
                break;
            // Unavailable: the whole entry is disabled and none of its parts are changed.
            case BaDataUpgrade.UNAVAILABLE:
                // cannot build until requirements met     
                upgrade.setEnabled(false);
                break;
        }

        // Refreshing the parent list lets it lay out its entries again after order or visibility
        // changed.
        upgradeParent.refreshRect();

        return upgrade;
    }

    #region Store FSM states

    /// <summary>
    /// Entered after the icon scenes have loaded. It hides the loading indicator and routes to
    /// whichever tab is already selected in 1-chk_TabButtons.
    /// </summary>
    public class DoneLoadingState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;

        public DoneLoadingState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void DoUpdate()
        {
            // Only reached while the state stays active, which happens when the first-visit
            // tutorial was shown. Once QueryPopup reports NoResponse, the upgrade tab is loaded.
            if (BaPopupDialogueFsm.QueryPopup() == BaPopupDialogueFsm.PopupReturnValue.NoResponse)
            {
                this.SwapState(this.mainFsm.upgradeStoreLoadState);
            }
        }

        public override void EnterState()
        {
            base.EnterState();

            LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);

            int selectedIndex = LgiGUIManager.GetElement<iGUICheckboxGroup>("1-chk_TabButtons").selectedIndex;

            // a bit of first time logic for the wizard
            if (selectedIndex == 0)
            {
                // FirstTimeInUpgrades defaults to 1, so the wizard tutorial shows on the first
                // visit to the upgrade tab. The flag is saved as 0 immediately, before the popup
                // is dismissed, so the tutorial never repeats.
                if (Convert.ToBoolean(PlayerPrefs.GetInt("FirstTimeInUpgrades", 1)))
                {
                    PlayerPrefs.SetInt("FirstTimeInUpgrades", 0);
                    BaPopupDialogueFsm.DisplayTutorialPopup(PopupCharacter.Wizard, SmallPopupAlignment.Center, "Yes? Huh? Oh. I did? Hmmm. Oh! I did! Yes! Your soldiers require a barracks. Building one will allow you access to better weapons! You should build one as soon as you can.", true);
                }
                else
                {
                    this.SwapState(this.mainFsm.upgradeStoreLoadState);
                }
            }
            else if (selectedIndex == 1)
            {
                // Tab 1 loads weapons; any other index, including 2, goes to session creation for
                // the coin store.
                this.SwapState(this.mainFsm.weaponStoreLoadState);
            }
            else
            {
                this.SwapState(this.mainFsm.sessionCreateState);
            }
        }
    }

    /// <summary>
    /// Shows the weapon panel and creates or refreshes an entry for every consumable during
    /// EnterState. It then moves to WeaponStoreIdleState on its first DoUpdate, and ExitState hides
    /// the loading indicator.
    /// </summary>
    public class WeaponStoreLoadState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;

        private iGUIListBox consumableParent;
        private Dictionary<int, string> imageRequests;
        private List<int> requestRemovalList;
        private bool popupMessageFlag = false;

        public WeaponStoreLoadState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void DoUpdate()
        {
            this.mainFsm.SwapState(this.mainFsm.weaponStoreIdleState);
        }

        public override void EnterState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);

            this.popupMessageFlag = false;
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Weapons").setEnabled(true);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Upgrades").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_InAppStore").setEnabled(false);
            this.imageRequests = new Dictionary<int,string>();
            this.requestRemovalList = new List<int>();
            this.consumableParent = LgiGUIManager.GetElement<iGUIListBox>("ConsumableBox");
            this.PopulateStore();

            LgBaseClass.DebugLog("Entered Weapon Load State");
            // Listens to GUI events only while this state is active; ExitState removes the
            // listener.
            LgiGUIManager.onlyInstance.AddListener(this);
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);

            LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);
        }

        private void PopulateStore(string consumableName)
        {
        }

        /// <summary>
        /// Walks the consumables by index, opening each record so CreateConsumableSO can read it.
        /// TryGetElement returns any existing entry with the record's name, so revisiting the tab
        /// updates entries instead of adding duplicates. The Landevo item is looked up by display
        /// name.
        /// </summary>
        private void PopulateStore()
        {
            iGUIContainer so = null;

            // loop over all consumables we have data for
            for (int i = 0; i < BaDataConsumables.GetObjectCount(); i++)
            {
                BaDataConsumables.Start(i);

                LgBaseClass.DebugLog("Creating/updating SO for " + BaDataConsumables.DisplayName, "BaStoreScreenFsm");

                so = LgiGUIManager.TryGetElement<iGUIContainer>(BaDataConsumables.Name, consumableParent);
                so = this.mainFsm.CreateConsumableSO(BaLandevoConsumables.GetConsumable(BaDataConsumables.DisplayName), consumableParent, so);

                BaDataConsumables.Stop();
            }
        }
    }

    /// <summary>
    /// Handles clicks on the weapon tab. popupShown marks that a cannot-afford popup is open, and
    /// DoUpdate watches its answer. Cancel clears the flag. OK switches the tab checkboxes to the
    /// coin store and starts session creation.
    /// </summary>
    public class WeaponStoreIdleState : LgFsmState
    {
        public BaStoreScreenFsm mainFsm = null;
        private bool popupShown = false;

        public WeaponStoreIdleState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void EnterState()
        {
            LgiGUIManager.onlyInstance.AddListener(this);

            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Weapons").setEnabled(true);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Upgrades").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_InAppStore").setEnabled(false);

            this.popupShown = false;

            LgBaseClass.DebugLog("Entered WeaponIdleState");
        }

        public override void ExitState()
        {
            // Saves game info on leaving, after purchases may have changed counts and currencies.
            BaPersistentFsm.SaveBesiegedInfo();
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        public override void DoUpdate()
        {
            if ( this.popupShown )
            {
                BaPopupDialogueFsm.PopupReturnValue result = BaPopupDialogueFsm.QueryPopup();

                switch (result)
                {
                    case BaPopupDialogueFsm.PopupReturnValue.CancelHit:
                        this.popupShown = false;
                        break;
                    case BaPopupDialogueFsm.PopupReturnValue.NoResponse:
                        break;
                    case BaPopupDialogueFsm.PopupReturnValue.OkHit:
						
						// The tab values are written directly instead of through selectOption;
						// index 2 is the coin tab. The chained assignment clears all three values,
						// and the next line sets index 2.
						List<bool> tabValues = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").values;
						tabValues[2] = tabValues[1] = tabValues[0] = false;
                        tabValues[2] = true;
                        this.mainFsm.SwapState(this.mainFsm.sessionCreateState);
						
                        // change the tab to coins
                        break;
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins: bottom buttons, offer wall, any
        /// name containing "Debug", the background (returned as unhandled), buy buttons, then help.
        /// Returning true marks the click as consumed.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            if (BaStoreScreenFsm.HandleBottomButtons(caller))
            {
                return true;
            }

            if(caller.name.Contains("btn_Offerwall"))
            {
                // The offer wall opens only if the publisher manager is available and not busy.
                // Otherwise the click is still consumed and nothing is shown.
                if(LgLandevoPublisherManager.GetApi().IsAvailable() && ! LgLandevoPublisherManager.GetApi().IsBusy())
                {
                    LgLandevoPublisherManager.GetApi().ShowOfferWall();
                }
                return true;
            }

            if (caller.name.Contains("Debug"))
            {
                LgCore.LoadLevel("DebugMenu");
                return true;
            }

            if (caller.name.Contains("img_Background"))
            {
                return false;
            }

            if (caller.name.Contains("btn_BuyButton"))
            {
                // userData holds the consumable record name set in CreateConsumableSO. The record
                // stays open through the purchase and the label update and is closed just before
                // returning.
                BaDataConsumables.Start((string)caller.userData);

                // A purchase counts as a success only when the returned string is exactly "true".
                // Anything else, including an empty string, leads to the coin-store popup.
                string chargeResult = this.TryPurchase(BaDataConsumables.DisplayName);

                if (chargeResult == "true")
                {
                    Item consumableItemThatWasBought = BaLandevoConsumables.GetConsumable(BaDataConsumables.DisplayName);

                    int purchaseResult = 0;
                    // A Quantity that does not parse as an integer adds 0 to the count and logs a
                    // warning.
                    if (!Int32.TryParse(consumableItemThatWasBought.GetAttributeValueSafe("Quantity"), out purchaseResult))
                    {
                        LgBaseClass.DebugLogWarning("Could not get appropriate quantity for " + BaDataConsumables.DisplayName);
                        purchaseResult = 0;
                    }

                    BaDataConsumables.Count += purchaseResult;

                    Dictionary<string, object> trackGameEventParams = new Dictionary<string, object>();
                    trackGameEventParams.Add("Type", BaDataConsumables.DisplayName);

                    // FirstPurchaseAfterIAP is used up by the first tracked purchase after it was
                    // set. That event reports true and the flag is cleared; later purchases report
                    // false.
                    if (BaStaticArgs.FirstPurchaseAfterIAP)
                    {
                        BaStaticArgs.FirstPurchaseAfterIAP = false;
                        trackGameEventParams.Add("FirstPurchaseAfterIAP", true);
                    }
                    else
                    {
                        trackGameEventParams.Add("FirstPurchaseAfterIAP", false);
                    }

                    BaPersistentFsm.TrackGameEvent("PurchasedConsumable", trackGameEventParams);

                    // The list entry is found by the record Name it was given on creation, and its
                    // label is rewritten with the new count.
                    LgiGUIManager.GetElement<iGUILabel>("ConsumableName", LgiGUIManager.GetElement<iGUIContainer>(BaDataConsumables.Name)).label.text = BaDataConsumables.DisplayName + " (" + BaDataConsumables.Count + ")";

                    BaTitleBarFsm.UpdateTitleBarStats();
                }
                else
                {
                    BaPopupDialogueFsm.DisplayPopup(
                        BaGameStrings.GetString("StoreDialogCoinStore:Title"), 
                        BaGameStrings.GetString("StoreDialogCoinStore:Body"), 
                        BaGameStrings.GetString("StoreDialogCoinStore:AcceptButtonTxt"), 
                        BaGameStrings.GetString("StoreDialogCoinStore:DeclineButtonTxt"));
                    this.popupShown = true;
                }
                BaDataConsumables.Stop();
                return true;
            }

            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogStoreWeaponTab:Title"), BaGameStrings.GetString("HelpDialogStoreWeaponTab:Body"),BaGameStrings.GetString("GenericDialog:Acknowledge"));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tab routing shared by all idle states. Index 0 goes to the upgrade load or idle state
        /// depending on loadUpgradeStore, and index 1 always reloads weapons. Index 2 creates a
        /// session while loadCoinStore is true and otherwise goes to the coin idle state. Any other
        /// index changes nothing but still returns true.
        /// </summary>
        public override bool iGUIValueChangeEvent(iGUIElement caller)
        {
            int selectedIndex = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").selectedIndex;
            if (selectedIndex == 0)
            {
                if (this.mainFsm.loadUpgradeStore)
                {
                    this.mainFsm.SwapState(this.mainFsm.upgradeStoreLoadState); 
                }
                else
                {
                    this.mainFsm.SwapState(this.mainFsm.upgradeStoreIdleState);
                }
            }
            else if (selectedIndex == 1)
            {
                this.mainFsm.SwapState(this.mainFsm.weaponStoreLoadState); 
            }
            else if (selectedIndex == 2)
            {
                if (this.mainFsm.loadCoinStore )
                {
                    this.mainFsm.SwapState(this.mainFsm.sessionCreateState);
                }
                else
                {
                    this.mainFsm.SwapState(this.mainFsm.coinStoreIdleState);
                }
            }
            return true;
        }

        /// <summary>
        /// Charges the item's currencies through UpdateCurrencies only when CanAffordPurchase
        /// passes. It returns whatever text CanAffordPurchase left in unableReason, and the caller
        /// treats "true" as success.
        /// </summary>
        private string TryPurchase ( string displayName )
        {
            string unableReason = string.Empty;

            Item consumableItemThatWasBought = BaLandevoConsumables.GetConsumable(displayName);

            if ( BaDataPlayer.CanAffordPurchase(consumableItemThatWasBought.Currencies, ref unableReason) )
            {
                BaStaticArgs.UpdateCurrencies(consumableItemThatWasBought.Currencies);
            }

            return unableReason;
        }
        
        /// <summary>
        /// Each Gold, Diamond or Stone currency adds "&lt;cost&gt; &lt;name&gt; &amp;", and the
        /// last two characters are cut at the end, so a lone 10 Gold cost becomes "10 Gold". Null
        /// entries and currencies whose AlternateID matches none of the three names are left out.
        /// </summary>
        private string PriceQuote(Item consumable)
        {
            string priceQuote = string.Empty;

            foreach (ItemCurrency? currency in consumable.Currencies)
            {
                if (currency != null)
				{
                    if ((((ItemCurrency)currency).AlternateID).Contains("Gold"))
                    {
						priceQuote += ((ItemCurrency)currency).Cost.ToString() +" Gold" + " &";
                    }
                    else if ((((ItemCurrency)currency).AlternateID).Contains("Diamond"))
                    {
                        priceQuote += ((ItemCurrency)currency).Cost.ToString() + " Diamond" + " &";
                    }
                    else if((((ItemCurrency)currency).AlternateID).Contains("Stone"))
                    {
                        priceQuote += ((ItemCurrency)currency).Cost.ToString() + " Stone" + " &";
                    }
                }
            }
            
            if (priceQuote.Length > 2)
            {
                priceQuote = priceQuote.Remove(priceQuote.Length - 2);
            }
            return priceQuote;
        }
    }

    /// <summary>
    /// Keeps construction timers moving and handles build and speed-up clicks. progressUpdaterList
    /// holds entries under construction. removeFromProgressList collects finished ones and is
    /// applied after each pass, because removing from a List during its foreach throws
    /// InvalidOperationException.
    /// </summary>
    public class UpgradeStoreIdleState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;
        /// <summary>
        /// Seconds accumulated since the last timer pass, so entries are refreshed about once per
        /// second rather than every frame.
        /// </summary>
        private float deltaTime = 0.0f;

        private iGUIListBox upgradeParent;
        private bool popupMessageFlag = false;

        private List<iGUIContainer> progressUpdaterList;
        private List<iGUIContainer> removeFromProgressList;

        public UpgradeStoreIdleState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        /// <summary>
        /// Rebuilds progressUpdaterList from the data, adding the entry of every upgrade whose
        /// phase is BUILDING. These entries are looked up rather than created, so they must already
        /// be in UpgradeBox, where UpgradeStoreLoadState put them.
        /// </summary>
        public override void EnterState()
        {
            this.upgradeParent = LgiGUIManager.GetElement<iGUIListBox>("UpgradeBox");
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Weapons").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Upgrades").setEnabled(true);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_InAppStore").setEnabled(false);
            this.progressUpdaterList = new List<iGUIContainer>();
            this.removeFromProgressList = new List<iGUIContainer>();

            for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++ )
            {
                BaDataUpgrade.Start(i);
                if (BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILDING)
                {
                    progressUpdaterList.Add(LgiGUIManager.GetElement<iGUIContainer>(BaDataUpgrade.Name, upgradeParent));
                }
                BaDataUpgrade.Stop();
            }

            this.deltaTime = 0;
            LgiGUIManager.onlyInstance.AddListener(this);
        }

        public override void DoUpdate()
        {
            // GetDeltaTime is added on each update. Once the total reaches 1 s, every entry in
            // progressUpdaterList is refreshed and the total is reset to 0, so any time over one
            // second is dropped.
            this.deltaTime += GetDeltaTime();
            if (deltaTime >= 1.0f)
            {
                foreach (iGUIContainer progressElement in progressUpdaterList)
                {
                    iGUIProgressBar constructionBar = LgiGUIManager.GetElement<iGUIProgressBar>("ConstructionBar", progressElement);
                    iGUILabel timeLabel = LgiGUIManager.GetElement<iGUILabel>("CompletionTime", progressElement);
                    LgiGUICustomElement speedupButton = LgiGUIManager.GetElement<LgiGUICustomElement>("BuyButton", progressElement);
                    iGUILabel diamondLabel = LgiGUIManager.GetElement<iGUILabel>("lbl_Diamond", progressElement);

                    // Check if it is built, if so go forward with finding a new upgrades build phases
                    if (SetConstructionInfo(progressElement.name, constructionBar, timeLabel, speedupButton, diamondLabel))
                    {
                        BaDataUpgrade.UpdateConstructionPhase(progressElement.name);
                        BaDataUpgrade.Start(progressElement.name);
                        this.mainFsm.CreateUpgradeSO(BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName), upgradeParent, progressElement);
                        BaDataUpgrade.Stop();

                        // add to removalList
                        removeFromProgressList.Add(progressElement);
                    }
                }
                foreach (iGUIContainer removeMe in removeFromProgressList)
                {
                    progressUpdaterList.Remove(removeMe);
                }

                // When at least one build finished, other upgrades may now meet their
                // requirements, so UpdateUpgradesPrereqs re-checks every locked or unavailable
                // upgrade while the loading indicator shows.
                if (removeFromProgressList.Count > 0)
                {
                    LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);
                    this.UpdateUpgradesPrereqs();
                    LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);
                }


                this.removeFromProgressList.Clear();
                deltaTime = 0;
            }

            // Watches the not-enough-currency popup. Cancel clears the flag. OK clears the upgrade
            // and weapon tab values, selects the coin tab and starts session creation.
            if (this.popupMessageFlag)
            {
                var result = BaPopupDialogueFsm.QueryPopup();

                switch (result)
                {
                    case BaPopupDialogueFsm.PopupReturnValue.CancelHit:
                        this.popupMessageFlag = false;
                        break;
                    case BaPopupDialogueFsm.PopupReturnValue.NoResponse:
                        break;
                    case BaPopupDialogueFsm.PopupReturnValue.OkHit:
                        this.popupMessageFlag = false;
						List<bool> tabValues = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").values;
						tabValues[0] = tabValues[1] = false;
                        tabValues[2] = true;
						this.mainFsm.SwapState(this.mainFsm.sessionCreateState);
                        break;
                }
            }

        }

        public override void ExitState()
        {
            BaPersistentFsm.SaveBesiegedInfo();
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        /// <summary>
        /// Same dispatch order as the weapon tab, except that a background click is reported as
        /// handled and any unmatched element logs a warning.
        /// </summary>
        public override bool iGUIClickEvent(iGUIElement caller)
        {
            if (BaStoreScreenFsm.HandleBottomButtons(caller))
            {
                return true;
            }

            if (caller.name.Contains("btn_Offerwall"))
            {
                if (LgLandevoPublisherManager.GetApi().IsAvailable() && !LgLandevoPublisherManager.GetApi().IsBusy())
                {
                    LgBaseClass.DebugLog("LgLandevoPublisherManager is either busy or not available.");
                    LgLandevoPublisherManager.GetApi().ShowOfferWall();
                }
                return true;
            }

            if (caller.name.Contains("DebugMenu"))
            {
                LgCore.LoadLevel("DebugMenu");
                return true;
            }

            if (caller.name.Contains("img_Background"))
            {
                return true;
            }

            if (caller.name.Contains("BuyButton"))
            {
                // userData is the entry name that CreateUpgradeSO sets for AVAILABLE and BUILDING
                // entries. Other phases leave the button disabled, and the default case asserts.
                string upgradeName = (string)caller.userData;

                LgBaseClass.DebugLog("Buybutton clicked: " + upgradeName);
                BaDataUpgrade.Start(upgradeName);
                Item upgrade = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);

                switch (BaDataUpgrade.BuildPhase)
                {
                    case BaDataUpgrade.BUILDING:
                        // Instantly completes a build by charging diamond cost
                        int diamondCost = (int)this.mainFsm.CalculateDiamondCost(Double.Parse(upgrade.GetAttributeValue("TimeToBuild")) - BaDataUpgrade.TimeElapsed);
                        BaDataPlayer.Start("Guest");
                        int diamonds = BaDataPlayer.Diamonds;
                        BaDataPlayer.Stop();
                        if(diamonds >= diamondCost)
                        {
                            // Only diamonds are charged here. The phase is set straight to BUILT
                            // and the entry rebuilt. The entry is put on removeFromProgressList,
                            // so the next one-second pass drops it from progressUpdaterList and
                            // runs the prerequisite refresh.
                            BaStaticArgs.UpdateCurrencies(0, 0, -diamondCost);

                            BaDataUpgrade.BuildPhase = BaDataUpgrade.BUILT;

                            iGUIContainer progressElement = LgiGUIManager.GetElement<iGUIContainer>(BaDataUpgrade.Name, upgradeParent);
                            progressElement = this.mainFsm.CreateUpgradeSO(BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName), upgradeParent, progressElement);
                            removeFromProgressList.Add(progressElement);



                            BaTitleBarFsm.UpdateTitleBarStats();

                            Dictionary<string, object> trackGameEventParams = new Dictionary<string, object>();
                            trackGameEventParams.Add("SpeedupCost", diamondCost);
                            trackGameEventParams.Add("StructureSpedUp", BaDataUpgrade.DisplayName);

                            BaPersistentFsm.TrackGameEvent("BoughtSpeedUp", trackGameEventParams);
                        }
                        else
                        {
                            // Short of diamonds: a single-currency popup is shown, and DoUpdate
                            // handles the answer because popupMessageFlag is set.
                            this.mainFsm.ShowCurrencyShortPopup(new string[] { "Diamonds" });
                            this.popupMessageFlag = true;
                        }
                        break;
                    case BaDataUpgrade.AVAILABLE:
                        // Starts a build by charging gold & stone costs
                        LgBaseClass.DebugLog("Bought " + upgradeName);
                        // On success, the build start is stamped in seconds since the epoch and
                        // the phase becomes BUILDING. The entry is rebuilt as a construction entry
                        // and added to progressUpdaterList, so its timer updates from the next
                        // one-second pass.
                        string chargeResult = this.TryPurchaseUpgrade();
                        if (chargeResult == "true")
                        {
                            BaDataUpgrade.BuildStartTime = LgBaseClass.GetSecondsFromEpoch();
                            BaDataUpgrade.BuildPhase = BaDataUpgrade.BUILDING;

                            // make it go from the store into the progress list
                            {
                                iGUIContainer progressElement = LgiGUIManager.GetElement<iGUIContainer>(BaDataUpgrade.Name, upgradeParent);
                                progressElement = this.mainFsm.CreateUpgradeSO(BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName), upgradeParent, progressElement);
                                progressUpdaterList.Add(progressElement);
                            }

                            BaTitleBarFsm.UpdateTitleBarStats();

                            // track boughtEvent
                            Dictionary<string, object> trackGameEventParams = new Dictionary<string, object>();
                            trackGameEventParams.Add("Type", BaDataUpgrade.DisplayName);

                            if (BaStaticArgs.FirstPurchaseAfterIAP)
                            {
                                BaStaticArgs.FirstPurchaseAfterIAP = false;
                                trackGameEventParams.Add("FirstPurchaseAfterIAP", true);
                            }
                            else
                            {
                                trackGameEventParams.Add("FirstPurchaseAfterIAP", false);
                            }

                            BaPersistentFsm.TrackGameEvent("PurchasedUpgrade", trackGameEventParams);

                            // BuildingTotal in the event tracking params counts started builds,
                            // starting from 0 when not yet set.
                            int buildingTotal = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("BuildingTotal", 0);
                            BaPersistentFsm.onlyInstance.EventTrackingParams.SetParamInt("BuildingTotal", buildingTotal + 1);

                        }
                        else
                        {
                            // Any result other than "true" is read as comma-separated currency
                            // names, with empty pieces dropped. For example, "Gold,Stone" produces
                            // "You need more Gold and Stone ...".
                            this.mainFsm.ShowCurrencyShortPopup(chargeResult.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                            this.popupMessageFlag = true;
                        }
                        break;
                    default:
                        LgBaseClass.DebugAssert(false, "Did not get an upgrade in a valid build phase with name: " + upgradeName + " build phase: " + BaDataUpgrade.BuildPhase.ToString());
                        break;
                }

                BaDataUpgrade.Stop();
                return true;
            }

            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogStoreUpgradeTab:Title"), BaGameStrings.GetString("HelpDialogStoreUpgradeTab:Body"), BaGameStrings.GetString("GenericDialog:Acknowledge"));
                return true;
            }

            LgBaseClass.DebugLogWarning("Got unexpected caller: " + caller.name);
            return false;
        }

        public override bool iGUIValueChangeEvent(iGUIElement caller)
        {
            int selectedIndex = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").selectedIndex;
            if (selectedIndex == 0)
            {
                if (this.mainFsm.loadUpgradeStore)
                {
                    this.mainFsm.SwapState(this.mainFsm.upgradeStoreLoadState);
                }
                else
                {
                    this.mainFsm.SwapState(this.mainFsm.upgradeStoreIdleState);
                }
            }
            else if (selectedIndex == 1)
            {
                this.mainFsm.SwapState(this.mainFsm.weaponStoreLoadState);
            }
            else if (selectedIndex == 2)
            {
                if (this.mainFsm.loadCoinStore)
                {
                    this.mainFsm.SwapState(this.mainFsm.sessionCreateState);
                }
                else
                {
                    this.mainFsm.SwapState(this.mainFsm.coinStoreIdleState);
                }
            }
            return true;
        }

        /// <summary>
        /// Same charge-then-report pattern as the weapon tab, applied to the upgrade currently open
        /// in BaDataUpgrade.
        /// </summary>
        private string TryPurchaseUpgrade ()
        {
            string unableReason = string.Empty;

            Item upgradeItemThatWasBought = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);

            if ( BaDataPlayer.CanAffordPurchase(upgradeItemThatWasBought.Currencies, ref unableReason) )
            {
                BaStaticArgs.UpdateCurrencies(upgradeItemThatWasBought.Currencies);
            }

            return unableReason;
        }

        /// <summary>
        /// Opens the named upgrade and compares TimeToBuild with TimeElapsed. It either marks the
        /// bar complete and returns true, or shows progress, remaining time and the speed-up price.
        /// Example: TimeToBuild 7200 with 1800 elapsed gives a bar value of 25, shows 5400 s as
        /// 01:30:00, and prices the speed-up at 1 + floor(1.5) = 2 diamonds, matching
        /// CalculateDiamondCost.
        /// </summary>
        private bool SetConstructionInfo(string upgradeName, iGUIProgressBar constructionBar, iGUILabel timeLabel, LgiGUICustomElement speedupButton, iGUILabel diamondLabel)
        {
            bool builtIt = false;
            double secondsLeftTimeBuild = 0;
            BaDataUpgrade.Start(upgradeName);

            Item upgrade = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);

            // time(seconds) to build
            secondsLeftTimeBuild = Double.Parse(upgrade.GetAttributeValue("TimeToBuild"));

            // A remaining time of exactly 0 already counts as finished.
            if ((secondsLeftTimeBuild - BaDataUpgrade.TimeElapsed) <= 0)
            {
                constructionBar.value = 100;
                timeLabel.label.text = BaGameStrings.GetString("StoreUpgradeBuildTimer:Completed");
                
                builtIt = true;
                speedupButton.enabled = false;
                speedupButton.label.text = "Instant complete for 0 Diamonds";
            }
            else
            {
                constructionBar.value = (float)(100 * (BaDataUpgrade.TimeElapsed / secondsLeftTimeBuild));
                secondsLeftTimeBuild = secondsLeftTimeBuild - BaDataUpgrade.TimeElapsed;
                timeLabel.label.text = BaGameStrings.GetString("StoreUpgradeBuildTimer:Display", GetTimeDisplay(secondsLeftTimeBuild)); ;


                // calculates diamond cost based on time remaining.
                diamondLabel.label.text = (1 + Math.Floor(secondsLeftTimeBuild / 3600)).ToString();
            }

            BaDataUpgrade.Stop();
            return builtIt;
        }

        /// <summary>
        /// Formats seconds as HH:MM:SS after rounding up. 3725.4 becomes 3726, which splits into 1
        /// h with 126 s left, then 2 min with 6 s left, giving "01:02:06". Negative input shows
        /// "00:00:00", and 100 hours or more simply gets more hour digits.
        /// </summary>
        private string GetTimeDisplay(Double time)
        {
            string timeFormatted = string.Empty;

            if (time < 0)
            {
                timeFormatted = "00:00:00";
            }
            else
            {
                time = Math.Ceiling(time);
                int hours = (int)Math.Floor(time / 3600);
                time -= hours * 3600;
                int minutes = (int)Math.Floor(time / 60);
                time -= minutes * 60;
                int seconds = (int)Math.Ceiling(time);

                if (hours < 10)
                    timeFormatted += "0";
                timeFormatted += hours + ":";

                if (minutes < 10)
                    timeFormatted += "0";
                timeFormatted += minutes + ":";

                if (seconds < 10)
                    timeFormatted += "0";
                timeFormatted += seconds;

            }

            return timeFormatted;
        }

        /// <summary>
        /// For each upgrade that is UNAVAILABLE or LOCKED, UpdateConstructionPhase recomputes its
        /// phase by name and the record is reopened by index. If it is now AVAILABLE or LOCKED, its
        /// entry is created or rebuilt with its image. A change into either of those phases
        /// triggers another full pass, so chained unlocks settle in one call; the recursion ends on
        /// a pass with no such change.
        /// </summary>
        private void UpdateUpgradesPrereqs()
        {
            string upgradeName = string.Empty;
            bool itemUpdated = false;
            int lastBuildPhase = 0;

            for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++)
            {
                BaDataUpgrade.Start(i);
                if (BaDataUpgrade.BuildPhase == BaDataUpgrade.UNAVAILABLE || BaDataUpgrade.BuildPhase == BaDataUpgrade.LOCKED)
                {
                    lastBuildPhase = BaDataUpgrade.BuildPhase;
                    upgradeName = BaDataUpgrade.Name;
                    // The record is closed before UpdateConstructionPhase and reopened by index
                    // afterwards, so BuildPhase is read again after the update.
                    BaDataUpgrade.Stop();
                    BaDataUpgrade.UpdateConstructionPhase(upgradeName);

                    BaDataUpgrade.Start(i);

                    if(BaDataUpgrade.BuildPhase == BaDataUpgrade.AVAILABLE || BaDataUpgrade.BuildPhase == BaDataUpgrade.LOCKED)
                    {
                        iGUIContainer upgradeSO = LgiGUIManager.TryGetElement<iGUIContainer>(BaDataUpgrade.Name, upgradeParent);
                        Item upgrade = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);
                        upgradeSO = this.mainFsm.CreateUpgradeSO(upgrade, upgradeParent, upgradeSO);
                        // The image is set here because CreateUpgradeSO does not assign textures;
                        // texture names follow upgrade_<ItemID>.
                        LgiGUIManager.GetElement<iGUIImage>("UpgradeImage", upgradeSO).image = LgBaseClass.FindTexture("upgrade_" + upgrade.ItemID.ToString());

                        if(lastBuildPhase != BaDataUpgrade.BuildPhase)
                        {
                            itemUpdated = true;
                        }
                    }
                }
                BaDataUpgrade.Stop();
            }

            if (itemUpdated)
            {
                UpdateUpgradesPrereqs();
            }
        }

        

    }

    /// <summary>
    /// Clears UpgradeBox and recreates an entry for every upgrade that is not UNAVAILABLE during
    /// EnterState, then hands over to UpgradeStoreIdleState on its first DoUpdate. Because
    /// removeAll runs first, TryGetElement finds nothing and every entry is newly created.
    /// </summary>
    public class UpgradeStoreLoadState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;

        private iGUIListBox          upgradeParent;
        private Dictionary<int,string>     imageRequests;
        private List<int>            requestRemovalList;
        private List<string>         progressUpdaterList; 

        private float deltaTime = 0.0f;

        private double updateLoopStartTime;

        public UpgradeStoreLoadState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void DoUpdate()
        {
            this.mainFsm.SwapState(this.mainFsm.upgradeStoreIdleState);
        }

        public override void EnterState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);
            LgBaseClass.DebugLog("Entered Upgrade");
            LgiGUIManager.onlyInstance.AddListener(this);

            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Weapons").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Upgrades").setEnabled(true);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_InAppStore").setEnabled(false);
            this.imageRequests = new Dictionary<int, string>();
            this.requestRemovalList = new List<int>();

            this.progressUpdaterList = new List<string>();

            this.upgradeParent = LgiGUIManager.GetElement<iGUIListBox>("UpgradeBox");
            this.upgradeParent.removeAll();

            this.PopulateStore();

            this.deltaTime = 1;
        }

        public override void ExitState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);
            LgiGUIManager.onlyInstance.RemoveListener(this);

            // Logs the time from the end of PopulateStore until this state exits, in seconds.
            double updateLoopEndTime = LgBaseClass.GetMillisecondsFromEpoch() - updateLoopStartTime;
            LgBaseClass.DebugLog("UpgradeStoreLoadState update finished at: " + (updateLoopEndTime / 1000.0) + " seconds");
        }

        private void PopulateStore()
        {
            double enterStateStartTime =  LgBaseClass.GetMillisecondsFromEpoch();

            for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++)
            {
                BaDataUpgrade.Start(i);

                if(BaDataUpgrade.BuildPhase != BaDataUpgrade.UNAVAILABLE)
                {
                    
                    iGUIContainer upgradeSO = LgiGUIManager.TryGetElement<iGUIContainer>(BaDataUpgrade.Name, this.upgradeParent);

                    Item upgrade = BaLandevoUpgrades.GetUpgrade(BaDataUpgrade.DisplayName);

                    iGUIContainer newUpgradeSO = this.mainFsm.CreateUpgradeSO(upgrade, upgradeParent, upgradeSO);

                    LgiGUIManager.GetElement<iGUIImage>("UpgradeImage", newUpgradeSO).image = LgBaseClass.FindTexture("upgrade_" + upgrade.ItemID.ToString());
                    
                }

                BaDataUpgrade.Stop();
            }

            // From here on, selecting the upgrade tab goes to the idle state instead of this one.
            this.mainFsm.loadUpgradeStore = false;

            double enterStateEndTime = LgBaseClass.GetMillisecondsFromEpoch() - enterStateStartTime;
            LgBaseClass.DebugLog("Finished UpgradeStoreLoadState - EnterState in : " + (enterStateEndTime / 1000.0) + " seconds");

            this.updateLoopStartTime = LgBaseClass.GetMillisecondsFromEpoch();
        }
    }

    /// <summary>
    /// EnterState goes to the coin idle state if the store was already requested, or to
    /// CoinStoreUnreachableState when offline; otherwise it starts a Landevo session request.
    /// DoUpdate waits until InSession reports true, then moves on to the store-tree request. If the
    /// time in this state passes NET_HTTP_TIMEOUT, the unreachable state takes over.
    /// </summary>
    public class SessionCreateState : LgFsmState
    {
        private BaStoreScreenFsm mainFsm;

        public SessionCreateState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void DoUpdate()
        {
            if ( LgLANDEVO.InSession() )
            {
                this.mainFsm.requestId = -1;
                this.SwapState(this.mainFsm.coinStoreRequestState);
            }
            
            if ( this.GetDeltaTimeSinceLastState() > LgCore.EngineParams.NET_HTTP_TIMEOUT )
            {
                // The pending request is told to ignore its reply and the reference is cleared
                // before leaving for the unreachable state.
                this.mainFsm.landevoRequest.IgnoreReply();
                this.mainFsm.landevoRequest = null;
                this.mainFsm.requestId = -1;
                this.SwapState(this.mainFsm.coinStoreUnreachableState);
            }
        }

        public override void EnterState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);

            LgBaseClass.DebugLog("Attempting to create session with landevo", "BaStoreFsm");
            LgBaseClass.DebugLogWarning("WSR: This should be moved to the publisher manager, not be exposed to the game");

			if (!this.mainFsm.loadCoinStore)
			{
				this.SwapState(this.mainFsm.coinStoreIdleState);
			}
			else if (!LgOnlineManager.IsOnline())
			{
                LgBaseClass.DebugLog("Cant get to store, player is NOT ONLINE.");
                this.SwapState(this.mainFsm.coinStoreUnreachableState);
			}
			else
			{
                // A new request object is built from the app and publisher ids in the engine
                // params; CoinStoreRequestState later checks this same object for isDone and
                // hasError.
                this.mainFsm.landevoRequest = new LgLANDEVO(LgCore.EngineParams.LandevoAppId, LgCore.EngineParams.LandevoPubId);
				this.mainFsm.requestId = -1;
	            this.mainFsm.landevoRequest.Request_CreateSession();
			}

        }

        public override void ExitState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);
        }
    }

    /// <summary>
    /// Needs the session request to have finished without error; it then clears loadCoinStore and
    /// asks for the IAP store tree, storing the returned id in requestId. DoUpdate polls the same
    /// landevoRequest. Done without error moves to CoinStoreLoadState, an error moves to
    /// CoinStoreUnreachableState, and anything else keeps waiting.
    /// </summary>
    public class CoinStoreRequestState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;
        private iGUIListBox upgradeParent;
        private bool haveIAP;

        private Dictionary<int, string> imageRequests;

        public CoinStoreRequestState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("Requesting store contents from landevo", "BaStoreFsm");
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);

            // Cleared before the request is made, so later coin-tab visits go to the idle state
            // whether or not this request succeeds.
            this.mainFsm.loadCoinStore = false;

            if ( this.mainFsm.landevoRequest != null
            &&   this.mainFsm.landevoRequest.isDone
            && ! this.mainFsm.landevoRequest.hasError )
            {
                if ( this.mainFsm.requestId != -1 )
                {
                    LgBaseClass.DebugLogWarning("Not sure why request isnt -1");
                }
                this.mainFsm.requestId = this.mainFsm.landevoRequest.Request_GetStoreTree(RootCategoryType.IAP);
            }
            else
            {
                this.mainFsm.SwapState(this.mainFsm.coinStoreUnreachableState);
            }
        }

        public override void DoUpdate()
        {
            if ( this.mainFsm.landevoRequest.isDone
            && ! this.mainFsm.landevoRequest.hasError )
            {
                this.mainFsm.SwapState(this.mainFsm.coinStoreLoadState);
            }
            else if ( this.mainFsm.landevoRequest.hasError )
            {
                this.mainFsm.SwapState(this.mainFsm.coinStoreUnreachableState);
            }
        }

        public override void ExitState()
        {
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);
        }
    }

    /// <summary>
    /// Fills the IAB list from the CoinStore items returned by the store tree and initialises the
    /// purchase manager with their product ids. PopulateStore itself swaps to CoinStoreIdleState at
    /// its end.
    /// </summary>
    public class CoinStoreLoadState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;
        private iGUIListBox upgradeParent;

        private Dictionary<int, string> imageRequests;

        public CoinStoreLoadState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        private void PopulateStore()
        {
            // Product ids are collected for every item before any item is filtered by version,
            // duration or platform, so the purchase manager is initialised with every offer that
            // has an id.
            Item[] coin_store = this.mainFsm.landevoRequest.GetItems("CoinStore");

            iGUIContainer offer;
            int sort_key = 0;

            List<string> productIDs = new List<string>();

            foreach (Item offer_item in coin_store)
            {
                string googleOrApple = null;
                // Only the id attribute for the configured BillingPortal is read. A portal not
                // matched here leaves the id null, and that item is not registered.
                if (LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Apple)
                {
                    googleOrApple = offer_item.GetAttributeValueSafe("AppleId");
                }
                else if (LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Amazon)
                {
                    googleOrApple = offer_item.GetAttributeValueSafe("AmazonId");
                }
                else if(LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Google)
                {
                    googleOrApple = offer_item.GetAttributeValueSafe("GoogleId");
                }
                else if (LgCore.EngineParams.BillingPortal == EvbeNiaParams.BillingPortals.Fortumo)
                {
                    googleOrApple = offer_item.GetAttributeValueSafe("FortumoId");
                }

                if (googleOrApple != null && googleOrApple.Length > 0)
                {

                    // Spaces are removed from the id before it is added.
                    googleOrApple = googleOrApple.Replace(" ", string.Empty);
                    productIDs.Add(googleOrApple);
                }
            }

            LgPurchaseManagerParams purchaseParams = new LgPurchaseManagerParams();
            purchaseParams.skusToInitWith = productIDs.ToArray();
            purchaseParams.googleAndroidPublicKey = LgCore.EngineParams.GooglePlayPublicKey;
            LgPurchaseManager.GetApi().Init(purchaseParams);

            foreach (Item offer_item in coin_store)
            {
				string priceValue = offer_item.GetAttributeValue("Price");
				
				bool showInThisVersion = false;
				// The minimum version is set to "1.1.1" before the attribute lookup; if the value
				// is empty after the lookup, the item is skipped.
				string minRequiredVersion = "1.1.1";
				offer_item.TryGetValueOfAttribute<string>("MinVersion", ref minRequiredVersion);

                if ( string.IsNullOrEmpty(minRequiredVersion) )
                {
                    continue;
                }

				// Versions are compared part by part after the shorter one is padded with "0"
				// parts. Minimum 1.2 and game 1.10.3 become 1.2.0 and 1.10.3: 1 equals 1, then 10
				// > 2 shows the offer. Minimum 2.0 against game 1.9 stops at 1 < 2 and hides it.
				// Equal versions end with showInThisVersion true. Non-numeric parts make
				// Convert.ToInt32 throw.
				ArrayList minVersion = new ArrayList(minRequiredVersion.Split('.'));
				ArrayList gameVersion = new ArrayList(LgCore.EngineParams.GameVersion.Split('.'));
				int versionCountDifference = minVersion.Count - gameVersion.Count;
				if(versionCountDifference < 0)
				{
					for(int i = 0; i < Mathf.Abs(versionCountDifference); i++)
					{
						minVersion.Add("0");
					}
				}
				else if(versionCountDifference > 0)
				{
					for(int i = 0; i < versionCountDifference; i++)
					{
						gameVersion.Add("0");
					}
				}
				string[] minSplit = (string[])minVersion.ToArray(typeof(string));
				string[] gameSplit = (string[])gameVersion.ToArray(typeof(string));
				for (int i = 0; i < minSplit.Length ; i++)
				{
					if(gameSplit != null && gameSplit.Length >= i)
					{
						if (Convert.ToInt32(gameSplit[i]) > Convert.ToInt32(minSplit[i]))
						{
							showInThisVersion = true;
							break;
						}
						else if(Convert.ToInt32(gameSplit[i]) == Convert.ToInt32(minSplit[i]))
						{
							showInThisVersion = true;
						}
						else if(Convert.ToInt32(gameSplit[i]) < Convert.ToInt32(minSplit[i]))
						{
							showInThisVersion = false;
							break;
						}
					}
				}
				if(! showInThisVersion)
				{
					continue;
				}

                // sort_key is a category digit followed by the rounded-up price plus 100. The
                // digit is 0 for names containing Coin, 1 for Stone and 2 otherwise. A Stone item
                // at 4.99 gives 5 + 100 = 105, so "1105"; a Coin item at 0.99 gives "0101", parsed
                // as 101. Coins come before Stone, then the rest, cheaper first, while the rounded
                // price stays at 899 or less.
                if (offer_item.Name.Contains("Coin"))
                {
                    sort_key = 0;
                }
                else if (offer_item.Name.Contains("Stone"))
                {
                    sort_key = 1;
                }
                else
                {
                    sort_key = 2;
                }

                sort_key = Convert.ToInt32(sort_key.ToString() + (Mathf.CeilToInt((float)Convert.ToDouble(offer_item.GetAttributeValue("Price"))) + 100).ToString());

                // DurationHours marks limited-time offers: -1 hides the item, a positive value
                // makes it timed with sort key -1, and 0 leaves it untimed. The end time is stored
                // in PlayerPrefs under the ItemID the first time the offer is seen; 24 hours adds
                // 86,400,000 ms to now. Once that moment passes, the offer is skipped on every
                // later load.
                string durationHoursString = "0";
                offer_item.TryGetValueOfAttribute<string>("DurationHours", ref durationHoursString);
                LgBaseClass.DebugLog("durationHoursString : " + durationHoursString);

                if (!string.IsNullOrEmpty(durationHoursString) && durationHoursString.Length > 0)
                {
                    double durationHours = Convert.ToDouble(durationHoursString);

                    if (durationHours == -1)
                    {
                        continue;
                    }
                    else if (durationHours > 0)
                    {
                        sort_key = -1;
                        double endTime = Convert.ToDouble(PlayerPrefs.GetString(offer_item.ItemID.ToString(), "0"));
                        if (endTime == 0)
                        {
                            endTime = LgBaseClass.GetMillisecondsFromEpoch() + (durationHours * 3600000);
                            // hours * 60 min in an hour * 60 secs in a min * 1000 millis in a sec
                            PlayerPrefs.SetString(offer_item.ItemID.ToString(), endTime.ToString());
                        }

                        if (endTime < LgBaseClass.GetMillisecondsFromEpoch())
                        {
                            continue;
                        }
                    }
                }

                // A Platform of "Apple" skips the item, because continue inside the switch moves
                // the foreach on to the next offer. "Android", any other value or no value lets
                // the item through.
                string platformString = string.Empty;
                offer_item.TryGetValueOfAttribute<string>("Platform", ref platformString);
                
                if(! string.IsNullOrEmpty(platformString) && platformString.Length > 0)
                {
                    LgBaseClass.DebugLog("platform for IAB is : " + platformString);

                    switch(platformString)
                    {
                        case "Apple" : continue;
                        case "Android" : break;
                    }
                    
                }

                // New entries are added under IABBox with the computed sort key; existing entries
                // are not looked up or removed.
                offer = (iGUIContainer)LgiGUIManager.AddSmartObject("Offer", upgradeParent, sort_key);
                LgiGUIManager.GetElement<iGUILabel>("UpgradeName", offer).label.text = offer_item.Name;
                LgiGUIManager.GetElement<iGUILabel>("UpgradeDescription", offer).label.text = offer_item.Description;

                // pluginInfo gathers every attribute plus ItemID and Name, and travels on the buy
                // button's userData to LgPurchaseManager.Purchase. Dictionary.Add throws on a
                // repeated key, so attribute names must be distinct and must not be ItemID or
                // Name.
                Dictionary<string, string> pluginInfo = new Dictionary<string, string>();

                foreach(ItemAttribute newAttribute in offer_item.Attributes)
                {
                    pluginInfo.Add(newAttribute.Name, newAttribute.Value);
                }

                pluginInfo.Add("ItemID", offer_item.ItemID.ToString());
                pluginInfo.Add("Name", offer_item.Name);

                LgiGUIManager.GetElement<LgiGUICustomElement>("BuyButton", offer).userData = pluginInfo;

                iGUILabel priceLabel = LgiGUIManager.GetElement<iGUILabel>("lbl_Cost", offer);
                // The price is shown as given in the Price attribute, with a fixed US$ prefix.
                priceLabel.label.text = "US$ " + offer_item.GetAttributeValue("Price");

                string localFileName = string.Empty;
                offer_item.TryGetValueOfAttribute<string>("LocalImageName", ref localFileName);
                Texture tex = LgBaseClass.FindTexture(localFileName);
                LgiGUIManager.GetElement<iGUIImage>("UpgradeImage", offer).image = tex;
                // The offer's attributes are also serialised into the BaDataIAB record keyed by
                // the offer name.
                BaDataIAB.Start(offer_item.Name);
                LgParamsArray array = new LgParamsArray();
                foreach (ItemAttribute attr in offer_item.Attributes)
                {
                    array.SetParam(attr.Name, attr.Value);
                }

                BaDataIAB.Attributes = array.Serialize();
                BaDataIAB.Stop();
            }

            this.mainFsm.SwapState(this.mainFsm.coinStoreIdleState);
        }

        public override void EnterState()
        {
            LgBaseClass.DebugLog("Loading coins store contents", "BaStoreFsm");

            LgEtceteraWrapper.GetApi().ShowLoadingProgress(true);

            LgBaseClass.DebugLog("Entered Coin Load State");

            LgiGUIManager.onlyInstance.AddListener(this);

            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Weapons").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Upgrades").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_InAppStore").setEnabled(true);

            this.upgradeParent = LgiGUIManager.GetElement<iGUIListBox>("IABBox");

            this.imageRequests = new Dictionary<int, string>();

            BaDataPlayer.Start("Guest");
            // Below player level 3 the offer-wall prefab is hidden; otherwise its title,
            // description and button text are set from game strings.
            if (BaDataPlayer.Level < 3)
            {
                LgiGUIManager.GetElement<iGUIContainer>("OfferPrefab").setEnabled(false);
            }
            else
            {
                LgiGUIManager.GetElement<iGUILabel>("UpgradeName").label.text = BaGameStrings.GetString("IABStoreTitle");
                LgiGUIManager.GetElement<iGUILabel>("UpgradeDescription").label.text = BaGameStrings.GetString("IABStoreDesc");
                LgiGUIManager.GetElement<LgiGUICustomElement>("btn_Offerwall").label.text = BaGameStrings.GetString("IABStoreButtonTxt");
            }
            BaDataPlayer.Stop();
            this.PopulateStore();
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
            LgEtceteraWrapper.GetApi().ShowLoadingProgress(false);
        }
    }

    /// <summary>
    /// Handles clicks on the coin tab: the offer wall (tracked, or an error alert when
    /// unavailable), purchases through LgPurchaseManager, help, and the shared tab routing.
    /// Purchases use the attribute dictionary stored on each buy button. Entering the state records
    /// a tracking event every time.
    /// </summary>
    public class CoinStoreIdleState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;
        private iGUIListBox upgradeParent;

        public CoinStoreIdleState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void EnterState()
        {
            BaPersistentFsm.TrackGameEvent("CoinStoreIdleState", null);
            LgBaseClass.DebugLog("Coin store idle state...", "BaStoreFsm");
            LgiGUIManager.onlyInstance.AddListener(this);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Weapons").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_Upgrades").setEnabled(false);
            LgiGUIManager.GetElement<LgiGUICustomContainer>("pnl_InAppStore").setEnabled(true);
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        public override bool iGUIClickEvent(iGUIElement caller)
        {
            if (BaStoreScreenFsm.HandleBottomButtons(caller))
            {
                return true;
            }

            if (caller.name.Contains("btn_Offerwall"))
            {
                if (LgLandevoPublisherManager.GetApi().IsAvailable() && !LgLandevoPublisherManager.GetApi().IsBusy())
                {
                    Dictionary<string, object> trackGameEventParams = new Dictionary<string, object>();
                    trackGameEventParams.Add("SceneLoaded", "StoreScreen");

                    BaPersistentFsm.TrackGameEvent("OfferWallClicked", trackGameEventParams);

                    LgLandevoPublisherManager.GetApi().ShowOfferWall();
                }
                else
                {
                    LgEtceteraWrapper.GetApi().ShowAlertWithTitleMessageAndButton("Error", "There was an issue communicating with the server. Please try again later.", "OK");
                }
                return true;
            }

            if (caller.name.Contains("DebugMenu"))
            {
                LgCore.LoadLevel("DebugMenu");
                return true;
            }

            if (caller.name.Contains("BuyButton"))
            {
                // The purchase is sent only when the purchase manager is available and not busy.
                // Otherwise a generic error alert is shown, provided the alert wrapper is
                // available. pluginInfo must contain Name, which PopulateStore adds to every
                // offer.
                if (LgPurchaseManager.GetApi().IsAvailable() && !LgPurchaseManager.GetApi().IsBusy())
                {
                    Dictionary<string, string> pluginInfo = caller.userData as Dictionary<string, string>;

                    foreach (KeyValuePair<string, string> entry in pluginInfo)
                    {
                        LgBaseClass.DebugLog("Passing the following dictionary to be parsed for purchase. Key : " + entry.Key + " Value : " + entry.Value);
                    }

                    Dictionary<string, object> trackGameEventParams = new Dictionary<string, object>();
                    trackGameEventParams.Add("Type", pluginInfo["Name"]);
                    BaPersistentFsm.TrackGameEvent("PurchaseCurrencyClicked", trackGameEventParams);

                    LgPurchaseManager.GetApi().Purchase(pluginInfo);
                }
                else
                {
                    LgBaseClass.DebugLog("PurchasingManager is either busy or not available.");

                    if (LgEtceteraWrapper.GetApi().IsAvailable())
                    {
                        LgEtceteraWrapper.GetApi().ShowAlertWithTitleMessageAndButton("Error", "There was an issue communicating with the server. Please try again later.", "OK");
                    }
                }
                return true;
            }

            if (caller.name.Contains("btn_Help"))
            {
                BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("HelpDialogStoreTreasureTab:Title"), BaGameStrings.GetString("HelpDialogStoreTreasureTab:Body"), BaGameStrings.GetString("GenericDialog:Acknowledge"));
                return true;
            }

            return false;
        }

        public override bool iGUIValueChangeEvent(iGUIElement caller)
        {
            int selectedIndex = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").selectedIndex;
            if (selectedIndex == 0)
            {
                if (this.mainFsm.loadUpgradeStore)
                {
                    this.mainFsm.SwapState(this.mainFsm.upgradeStoreLoadState);
                }
                else
                {
                    this.mainFsm.SwapState(this.mainFsm.upgradeStoreIdleState);
                }
            }
            else if (selectedIndex == 1)
            {
                this.mainFsm.SwapState(this.mainFsm.weaponStoreLoadState);
            }
            else if (selectedIndex == 2)
            {
                if (this.mainFsm.loadCoinStore)
                {
                    this.mainFsm.SwapState(this.mainFsm.sessionCreateState);
                }
                else
                {
                    this.mainFsm.SwapState(this.mainFsm.coinStoreIdleState);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Shows the offline popup on entry, then sends the player back to the weapon tab.
    /// </summary>
    public class CoinStoreUnreachableState : LgFsmState
    {
        protected BaStoreScreenFsm mainFsm;

        public CoinStoreUnreachableState(LgFsm parent)
            : base(parent)
        {
            this.mainFsm = (BaStoreScreenFsm)parent;
        }

        public override void EnterState()
        {
            BaPersistentFsm.TrackGameEvent("CoinStoreUnreachableState", null);
			
			BaPopupDialogueFsm.DisplayPopup(
				BaGameStrings.GetString("StoreDialogOffline:Title"), 
				BaGameStrings.GetString("StoreDialogOffline:Body"),
				BaGameStrings.GetString("GenericDialog:Acknowledge"));
        }

        public override void DoUpdate()
        {

            // DoUpdate returns early while QueryPopup gives anything other than NoResponse. Once
            // it reports NoResponse, the tab values are set to weapons (index 1) and
            // WeaponStoreLoadState is entered.
            BaPopupDialogueFsm.PopupReturnValue returnValue = BaPopupDialogueFsm.QueryPopup();
            if (returnValue != BaPopupDialogueFsm.PopupReturnValue.NoResponse)
            { 
                return; 
            }

			List<bool> tabValues = LgiGUIManager.GetElement<iGUICheckboxGroup>("chk_TabButtons").values;
			tabValues[2] = tabValues[0] = false;
			tabValues[1] = true;
            this.mainFsm.SwapState(this.mainFsm.weaponStoreLoadState);
        }
    }

    #endregion
}
