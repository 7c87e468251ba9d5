/*
 * Runs the daily loyalty reward screen. The screen is a state machine wrapped in an additive asset
 * load, and its single state first brings the stored visit streak up to date with CheckLoyalty. If
 * today's prize is still unclaimed, it builds one prize slot per configured reward and makes only
 * today's slot redeemable. ClaimPrize scales each grant by the player's building count plus one.
 * The parallel prize arrays are filled in EnterState and read again by the click handler through
 * each slot's userData index, so a click can only be handled after EnterState has run.
 */
using System;
using UnityEngine;
using EvbeNia.FsmManagement;
using EvbeNia.HelperStates;
using EvbeNia.UI;
using iGUI;
using System.Collections.Generic;
using EvbeNia;

/** Daily loyalty reward screen behavior. */
public class BaLoyaltyScreenFsm : LgFsm
{
    //=======================================
    //= Variables
    //=======================================
    public static BaLoyaltyScreenFsm onlyInstance = null;

    private LoyaltyScreenState loyaltyScreenState = null;

	public bool currentlyDisplayed = false;

    //=======================================
    //= BaLoyaltyScreenFsm Overrides
    //=======================================

    /** Constructor to support LgFsm. @param name Unique name of this instance. */
    public BaLoyaltyScreenFsm(string name) : base(name)
    {
        // Static handle to the most recently constructed instance; the constructor also builds the
        // single state up front so Start can reference it.
        onlyInstance = this;
        loyaltyScreenState = new LoyaltyScreenState(this);
    }

    /** Starts the state machine. */
    public override void Start()
    {
        // Registers with the FSM manager before the first state swap.
        LgFsmManager.onlyInstance.AddListener(this);

		currentlyDisplayed = true;
        // The loyalty state is not entered directly: it is handed to an LgAdditiveLoadState
        // together with the "currency_icons_additive" asset name.
        LgAdditiveLoadState firstState = new LgAdditiveLoadState(this, loyaltyScreenState, 
                                          new System.String[] { "currency_icons_additive" });
        SwapState(firstState);
    }

    /** Stops the state machine. */
    public override void Stop()
    {}

	public class LoyaltyScreenState : LgFsmState
	{
    	protected BaLoyaltyScreenFsm mainMenuFsm = null;

		/// <summary>
		/// Prize type, amount and image arrays are parallel and indexed by slot number;
		/// iGUIClickEvent relies on them still holding the values set here.
		/// </summary>
		private iGUIContainer parentPrizeContainer; 
		private PrizeType[] loyaltyPrizeType;
		private int[] loyaltyPrizeAmmount;
		private string[] loyaltyImages;

    	public LoyaltyScreenState(LgFsm parent) : base(parent)
		{
        	mainMenuFsm = (BaLoyaltyScreenFsm)parent;
    	}

    	/** Runs every frame that this state is active. */
    	public override void DoUpdate()
		{
			base.DoUpdate();
		}

    	/** Called when transitioning into this state. */
    	public override void EnterState()
		{
			mainMenuFsm.currentlyDisplayed = true;

			// CheckLoyalty runs before this method reads visitStreak and prizeClaimed, so the
			// slots reflect today's rolled-over streak rather than the previous visit's.
			BaLoyaltyScreenFsm.CheckLoyalty();

			// Reads and writes of BaDataLoyalty are bracketed by Start("Guest") and Stop()
			// throughout this class, and CheckLoyalty has already closed its own pair.
			BaDataLoyalty.Start("Guest");

			if(!BaDataLoyalty.prizeClaimed)
			{
			    LgBaseClass.DebugLog("Loyalty Fsm EnterState");
			    LgiGUIManager.onlyInstance.AddListener(this);

			    LgiGUIManager.GetElement<iGUIContainer>("LoyaltyScreen").setEnabled(true);	

				int loyaltyPrizeCount = BaLandevoGameParameters.Get<int>("LoyaltyPrizeCount");
				loyaltyPrizeType = BaLandevoGameParameters.GetArray<PrizeType>("LoyaltyPrizeType");
				loyaltyPrizeAmmount = BaLandevoGameParameters.GetArray<int>("LoyaltyPrizeAmmount");			
				loyaltyImages = BaLandevoGameParameters.GetArray<string>("LoyaltyPrizeImage");

				parentPrizeContainer = LgiGUIManager.GetElement<iGUIContainer>("PrizeContainer");

				for(int i = 0; i < loyaltyPrizeCount; i++)
				{
					iGUIElement _smartObject = LgiGUIManager.AddSmartObject("LoyaltyPrize", parentPrizeContainer, i);
					
					string prizeDay;

					// Today's slot is clamped to the last slot once the streak passes the prize
					// count, e.g. a streak of 9 with 7 prizes puts "Today" on slot 6.
					if(i == Mathf.Min(BaDataLoyalty.visitStreak - 1, loyaltyPrizeCount - 1))
					{
				 		prizeDay = "Today";
					}
					else
					{
						// Each other slot is labelled with the weekday it falls on relative to
						// today, e.g. a streak of 3 puts slot 4 two days ahead and slot 0 two days
						// back.
						prizeDay = DateTime.Today.AddDays(i + 1 - BaDataLoyalty.visitStreak).DayOfWeek.ToString();
					}				

					LgiGUIManager.GetElement<iGUILabel>("lbl_Day", _smartObject).label.text = prizeDay;

					string prizeString = GetCurrencyString(loyaltyPrizeType[i], loyaltyPrizeAmmount[i]);

					// The displayed multiplier uses the same BuildingTotal + 1 formula as
					// ClaimPrize, so with 3 buildings a base of 50 shows as "50x4".
					int Multiplier = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("BuildingTotal",0)+1;

					// The currency word is chosen from the base amount, not the multiplied total.
					LgiGUIManager.GetElement<iGUILabel>("lbl_Prize", _smartObject).label.text = 
					loyaltyPrizeAmmount[i].ToString() + "x" + Multiplier + " " + prizeString;

					// Stores the slot index on the image so a click can be mapped back to the
					// prize arrays.
					LgiGUIManager.GetElement<iGUIImage>("img_Prize", _smartObject).userData = i;
					LgiGUIManager.GetElement<iGUIImage>("img_Prize", _smartObject).image = LgBaseClass.FindTexture(loyaltyImages[i]);

					// Slots at or beyond the streak are locked, earlier slots are shown as
					// claimed, and only the clamped "Today" slot gets a redeem button.
					if(i >= BaDataLoyalty.visitStreak) //You can't redeem it yet
					{
						LgiGUIManager.GetElement<iGUIImage>("img_Prize", _smartObject).backgroundColor = new UnityEngine.Color(0.5F, 0.5F, 0.5F, 1F);
						LgiGUIManager.GetElement<iGUIImage>("img_Lock", _smartObject).enabled = true;
					}
					else if(i < Mathf.Min(BaDataLoyalty.visitStreak - 1, loyaltyPrizeCount - 1)) //It's already been claimed
					{
						LgiGUIManager.GetElement<iGUIImage>("img_CheckMark", _smartObject).enabled = true;
					}
					else if(i == Mathf.Min(BaDataLoyalty.visitStreak - 1, loyaltyPrizeCount - 1)) // This is TODAY. Let's make this one redeemable!
					{
						LgiGUIManager.GetElement<LgiGUICustomElement>("btn_Redeem", _smartObject).enabled = true;
						LgiGUIManager.GetElement<LgiGUICustomElement>("btn_Redeem", _smartObject).userData = i;
					}
				}

				// Today's reward is read at index Min(streak, count) - 1 and tomorrow's at
				// Min(streak + 1, count) - 1, so with 7 prizes and a streak of 3 this shows slots
				// 2 and 3, and from a streak of 7 onward both read slot 6.
				LgiGUIManager.GetElement<iGUILabel>("lbl_RewardText").label.text =  "You've earned " + loyaltyPrizeAmmount[Mathf.Min(BaDataLoyalty.visitStreak, loyaltyPrizeCount) - 1] + " " + loyaltyPrizeType[Mathf.Min(BaDataLoyalty.visitStreak, loyaltyPrizeCount) - 1] + "! Come back tomorrow to earn " + loyaltyPrizeAmmount[Mathf.Min(BaDataLoyalty.visitStreak + 1, loyaltyPrizeCount) - 1] + " " + loyaltyPrizeType[Mathf.Min(BaDataLoyalty.visitStreak + 1, loyaltyPrizeCount) - 1] + "!";
			}
			else
			{
				// When today's prize was already claimed, the state is swapped out without the
				// screen being enabled.
				mainMenuFsm.SwapState(null);
			}

			BaDataLoyalty.Stop();
    	}

    	/** Called when transitioning out of this state. */
    	public override void ExitState() 
		{
			LgBaseClass.DebugLog("Loyalty Fsm ExitState");

			// Stops receiving iGUI events and hides the screen; LoyaltyScreenViewed is set on
			// every exit.
			LgiGUIManager.onlyInstance.RemoveListener(this);
			LgiGUIManager.GetElement<iGUIContainer>("LoyaltyScreen").setEnabled(false);

			BaStaticArgs.LoyaltyScreenViewed = true;
			mainMenuFsm.currentlyDisplayed = false;
		}

		public override bool iGUIClickEvent(iGUIElement caller)
		{
			bool handled = false;

			// Both the prize image and the redeem button carry the slot index in userData, so they
			// share one path.
			if(caller.name.Contains("img_Prize") || (caller.name.Contains("btn_Redeem")))
			{
				BaDataLoyalty.Start("Guest");

				// The streak is checked again on click, and userData must be the int slot index
				// set when the slot was built; only the clamped "Today" slot passes this check.
				if((int)caller.userData == Mathf.Min(BaDataLoyalty.visitStreak - 1, BaLandevoGameParameters.Get<int>("LoyaltyPrizeCount") - 1))
				{
					// Grants the prize for the clicked slot at the multiplied amount.
					BaLoyaltyScreenFsm.ClaimPrize(loyaltyPrizeType[(int)caller.userData], loyaltyPrizeAmmount[(int)caller.userData]);

					// Marks the prize as claimed so a later CheckLoyalty does not grant it a
					// second time when the day rolls over.
					BaDataLoyalty.prizeClaimed = true;

					Dictionary<string, object> paramsList = new Dictionary<string, object>();
					paramsList.Add("PrizeType",loyaltyPrizeType[(int)caller.userData] );
					paramsList.Add("PrizeAmount",loyaltyPrizeAmmount[(int)caller.userData] );
					BaPersistentFsm.TrackGameEvent("LoyaltyPrizeClaimed", paramsList);
					mainMenuFsm.SwapState(null);
				}
				else
				{
					// Any slot other than today's shows the locked dialog instead of granting
					// anything.
					BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("LoyaltyDialogLocked:Title"),BaGameStrings.GetString("LoyaltyDialogLocked:Body"), BaGameStrings.GetString("GenericDialog:Acknowledge"));
				}

				BaDataLoyalty.Stop();
				handled = true;
			}

			return handled;
    	}
	}

    public static string GetCurrencyString(PrizeType type, int amount) 
    {
        // Returns the singular label only when the amount is exactly 1 and the plural label
        // otherwise, including 0; a type not covered by the switch gives an empty string.
        string currencyString = string.Empty;

        switch (type)
        {  
            case PrizeType.Diamonds:
             if(amount == 1)
                {
                    currencyString  = BaGameStrings.GetString("CurrencyDiamondsLabelSingular");
                }
                else
                {
                    currencyString  = BaGameStrings.GetString("CurrencyDiamondsLabelPlural");
                }
                break;

            case PrizeType.Gold:
                if(amount == 1)
                {
                    currencyString  = BaGameStrings.GetString("CurrencyGoldLabelSingular");
                }
                else
                {
                    currencyString  = BaGameStrings.GetString("CurrencyGoldLabelPlural");
                }
                break;

            case PrizeType.Stone:
                if(amount == 1)
                {
                    currencyString  = BaGameStrings.GetString("CurrencyStoneLabelSingular");
                }
                else
                {
                    currencyString  = BaGameStrings.GetString("CurrencyStoneLabelPlural");
                }
                break;
        }

        return currencyString;
    }

	public static void CheckLoyalty()
	{
		LgBaseClass.DebugLog("Checking Player Loyalty");

		BaDataLoyalty.Start("Guest");

		// Rewards are read fresh from game parameters, and the count here is the length of the
		// type array rather than the "LoyaltyPrizeCount" parameter.
		PrizeType[] loyaltyPrizeType = BaLandevoGameParameters.GetArray<PrizeType>("LoyaltyPrizeType");
			
		int[] loyaltyPrizeAmmount = BaLandevoGameParameters.GetArray<int>("LoyaltyPrizeAmmount");
		
		int loyaltyPrizeCount = loyaltyPrizeType.Length;

		string theLastDate = BaDataLoyalty.lastVisit;

		LgBaseClass.DebugLog("Last Visit Was: " + theLastDate);

		//Update to Now
		BaDataLoyalty.lastVisit = DateTime.Today.Date.ToShortDateString();

		LgBaseClass.DebugLog("Last Visit is Now: " + BaDataLoyalty.lastVisit);

		// Compares today against the day after the last visit: last visit Monday and today
		// Wednesday gives a positive result (streak broken), Tuesday gives 0 (consecutive day),
		// and Monday or later gives a negative result (no change).
		int compareResult = DateTime.Today.Date.CompareTo(DateTime.Parse(theLastDate).AddDays(1));

		LgBaseClass.DebugLog("Date Comparison: " + compareResult);

		if(compareResult > 0)
		{
			LgBaseClass.DebugLog("Last Visit was More Than 1 Day Ago");
			//OMG, you've waited to long to claim your current Loyalty Reward			
			if(!BaDataLoyalty.prizeClaimed) //Last visit... ran the game... didn't redeem prize. Sign!
			{
				// An unclaimed prize from the last visit is granted automatically before the
				// streak is reset to 1.
				ClaimPrize(loyaltyPrizeType[Mathf.Min(BaDataLoyalty.visitStreak, loyaltyPrizeCount) - 1],
						   loyaltyPrizeAmmount[Mathf.Min(BaDataLoyalty.visitStreak, loyaltyPrizeCount) - 1]);
			} 

			BaDataLoyalty.visitStreak = 1;
			BaDataLoyalty.prizeClaimed = false;
		}
		else if(compareResult == 0)
		{
			LgBaseClass.DebugLog("Last Visit was Yesterday");

			if(!BaDataLoyalty.prizeClaimed) //Last visit... ran the game... didn't redeem prize. Sign!
			{
				ClaimPrize(loyaltyPrizeType[Mathf.Min(BaDataLoyalty.visitStreak, loyaltyPrizeCount) - 1],
				           loyaltyPrizeAmmount[Mathf.Min(BaDataLoyalty.visitStreak, loyaltyPrizeCount) - 1]);
			}

			//Reset the prizeClaimed bool, increase Streak by one
			BaDataLoyalty.visitStreak++;
			// A consecutive visit grants any unclaimed prize, extends the streak by one and opens
			// a new claim for today.
			BaDataLoyalty.prizeClaimed = false;
		}
		else
		{
			LgBaseClass.DebugLog("Last Visit was Today or sometime in the future");
		}	

		BaDataLoyalty.Stop();
	}

    public static void ClaimPrize(PrizeType prize, int baseAmount)
	{
		// Every grant is multiplied by BuildingTotal + 1, e.g. a base of 50 with 3 buildings gives
		// 200.
		int Multiplier = BaPersistentFsm.onlyInstance.EventTrackingParams.GetParamInt("BuildingTotal",0)+1;
        switch(prize)
        {
            case PrizeType.Gold:
				// Gold goes in the first UpdateCurrencies argument and diamonds in the third.
				BaStaticArgs.UpdateCurrencies(baseAmount * Multiplier,0,0);
                break;
            case PrizeType.Stone:
                // Stone triggers an assert and grants nothing.
                LgBaseClass.DebugAssert(false,"Dont give away stone?!!!");
                break;
            case PrizeType.Diamonds:
				BaStaticArgs.UpdateCurrencies(0,0,baseAmount * Multiplier);
                break;
        }

		// Refreshes the title bar so the new balances show.
		BaTitleBarFsm.UpdateTitleBarStats();
    }
}
