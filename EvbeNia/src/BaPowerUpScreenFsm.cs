/*
 * Runs the power-up selection screen: owned power-ups are listed, the player moves some into a
 * limited number of unlocked tower slots, and the sum of their gold prices is charged before the
 * next stage starts. Start builds the list and slot layout and then enters the selection state.
 * From there a clicked power-up opens the inspection state, and Continue opens the confirmation
 * state. Equipped choices live in BaDataPowerups.equippedPowerUps as power-up names, with "None"
 * marking an empty slot, and each helper opens and closes that data with Start/Stop around its
 * access. Popups are shown through BaPopupDialogueFsm, and their answers are polled each frame
 * with QueryPopup.
 */
using UnityEngine;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.ExternalIntegration;
using EvbeNia.FsmManagement;
using EvbeNia.UI;

public class BaPowerUpScreenFsm : LgFsm {
	/// <summary>
	/// Set by the constructor so the nested states and other code can reach the current screen.
	/// </summary>
	public static BaPowerUpScreenFsm onlyInstance;
	SelectPowerUpsState selectPowerUpsState;
	ConfirmPurchaseState confirmPurchaseState;
	InspectPowerUpState inspectPowerUpState;

    /// <summary>
    /// Tower slot containers indexed by their container order, so index i matches
    /// equippedPowerUps[i].
    /// </summary>
    GameObject[] towers;
    iGUI.iGUIListBox parentList;
    /// <summary>
    /// The clicked power-up image; its userData holds the power-up name used as the lookup key.
    /// </summary>
    iGUI.iGUIElement selectedPowerUp;
    iGUI.iGUILabel totalPriceLabel;
	/// <summary>
	/// Number of leading equipped slots that may receive a power-up; slots at or past this index
	/// are shown locked and skipped by FindEmptyRecruitSlot.
	/// </summary>
	int towersUnlocked;
	
	Dictionary<int, string> imageRequests;
	List<int> requestRemovalList;
	List<string> progressUpdaterList;
	
	public BaPowerUpScreenFsm( string name ) : base( name ) {
		onlyInstance = this;
		selectPowerUpsState = new SelectPowerUpsState(this);
		confirmPurchaseState = new ConfirmPurchaseState(this);
		inspectPowerUpState = new InspectPowerUpState(this);
	}

	/// <summary>
	/// Slot one is always open. Each further slot counts as unlocked only when its upgrade's
	/// BuildPhase is 4 (built), so towersUnlocked ranges from 1 to 4.
	/// </summary>
	public override void Start(){
		towersUnlocked = 1; //Unlocked by default
		
		BaDataUpgrade.Start( "525" ); //Second tower slot
		if( BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILT ) {
			towersUnlocked += 1;
		}
		BaDataUpgrade.Stop();
		//Third tower slot
		BaDataUpgrade.Start( "537" ); 
		if( BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILT ) {
			towersUnlocked += 1;
		}
		BaDataUpgrade.Stop();
		//Fourth tower slot
		BaDataUpgrade.Start( "548" ); 
		if( BaDataUpgrade.BuildPhase == BaDataUpgrade.BUILT ) {
			towersUnlocked += 1;
		}
		BaDataUpgrade.Stop();
		
		LgFsmManager.onlyInstance.AddListener( this );
		LgiGUIManager.Init();
		
		totalPriceLabel = LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_TotalPrice");
		
		BaDataPowerups.Start("Guest");
		
		// The equipped array is built only when no saved "EquippedPowerUps" exists. Every entry is
		// filled with "None", because the slot search, the price sum and the removal code treat
		// "None" as empty.
		if( !BaDataPowerups.ContainsObject("EquippedPowerUps") ) {
			BaDataPowerups.equippedPowerUps.ResetArrayToNewCapacity( BaLandevoGameParameters.Get<int>( "MaxPowerUpsEquipped" ) ); //Make sure it is full before using it.
			int MAX_SIZE = BaLandevoGameParameters.Get<int>( "MaxPowerUpsEquipped" );
			LgBaseClass.DebugLog( "Max Size" + MAX_SIZE );
			for( int i = 0; i < MAX_SIZE; i++ ) {
				BaDataPowerups.equippedPowerUps[i] = "None";
			}
		}

		// The owned list is cleared and refilled with the same four names on every Start, so the
		// list always shows these four items.
		BaDataPowerups.ownedPowerUps.ResetArrayToNewCapacity( 0 );
		BaDataPowerups.ownedPowerUps.Add( "Archer1" );
		BaDataPowerups.ownedPowerUps.Add( "Blacksmith1" );
		BaDataPowerups.ownedPowerUps.Add( "Bowyer1" );
		BaDataPowerups.ownedPowerUps.Add( "Fletcher1" );

		imageRequests = new Dictionary<int, string>();
		requestRemovalList = new List<int>();
		progressUpdaterList = new List<string>();

		//Access the default PowerUp List element
		parentList = LgiGUIManager.GetElement<iGUI.iGUIListBox>("PowerUpList");
		LgBaseClass.DebugLog( "Owned PowerUp Length: " + BaDataPowerups.ownedPowerUps.Length );
        // One list item per owned power-up, placed at position i in the list box.
        for (int i = 0; i < BaDataPowerups.ownedPowerUps.Length; i++) {
            //Create a new smart object and add the PowerUp into our list.
            iGUI.iGUIElement element = LgiGUIManager.AddSmartObject("PowerUp", parentList, i );
            LandevoResources.Item powerUp = BaLandevoPowerups.GetPowerup( BaDataPowerups.ownedPowerUps[i] );

            //Set the powerup information correctly.						
            LgiGUIManager.GetElement<iGUI.iGUILabel>("lbl_Name", element).label.text = powerUp.Name;
			LgiGUIManager.GetElement<iGUI.iGUILabel>( "lbl_Type", element ).label.text = powerUp.GetAttributeValue<string>( "ShortDescription" );

			LgBaseClass.DebugLog( "PowerUp: "  + powerUp.Name );
			LgiGUIManager.GetElement<iGUI.iGUILabel>( "lbl_Price", element ).label.text = powerUp.GetCurrencyCost( "Gold" ).ToString();

			// The texture is looked up by item ID; when none is found, the element keeps whatever
			// image it already had.
			Texture texture = LgBaseClass.TryFindTexture( powerUp.ItemID.ToString() ); 
			if( texture != null){
				LgiGUIManager.GetElement<iGUI.iGUIImage>("img_Image", element).image = texture;
			}

			// The display name stored here is what later gets written into equippedPowerUps and
			// passed back to GetPowerup.
			LgiGUIManager.GetElement<iGUI.iGUIImage>("img_Image", element ).userData = powerUp.Name;
        }

		//Gather access to the rest of towers, turn off default states.
		GameObject recruitsList = LgiGUIManager.GetElement<iGUI.iGUIContainer>("RecruitsList").gameObject;
		// The array length comes from the number of "ctn_Tower" children found, so each container
		// order must lie below that count or the indexed assignment below fails.
		GameObject[] towerSlots = LgBaseClass.FindGameObjectChildrenByNameAsArray( recruitsList, "ctn_Tower" );
		towers = new GameObject[ towerSlots.Length ];
		// Each slot is moved into the array index given by its container order, and locking uses
		// that order too. For example, with towersUnlocked 2, the slots of order 2 and 3 show the
		// locked image.
		for( int i = 0; i < towerSlots.Length; i++ ) {
			towers[ towerSlots[i].GetComponent<iGUI.iGUIContainer>().order ] = towerSlots[i];
			if( towerSlots[i].GetComponent<iGUI.iGUIContainer>().order >= towersUnlocked ) {
				LgiGUIManager.GetElement<iGUI.iGUIImage>( "img_Unlocked", towerSlots[i].GetComponent<iGUI.iGUIContainer>() ).setEnabled( false );
				LgiGUIManager.GetElement<iGUI.iGUIImage>( "img_Locked", towerSlots[i].GetComponent<iGUI.iGUIContainer>() ).setEnabled( true );
			}
		}
		BaDataPowerups.Stop();
		LgiGUIManager.GetElement<iGUI.iGUIButton>( "DebugMenu" ).setEnabled( false );
		
        SwapState( selectPowerUpsState );
    }

    public override void Stop() {
		
    }

    /// <summary>
    /// Scans every equipped slot, not only unlocked ones, for an exact name match.
    /// </summary>
    bool IsAmoungRecruits(string powerUp) {
        BaDataPowerups.Start("Guest");
        for (int i = 0; i < BaDataPowerups.equippedPowerUps.Length; i++) {
            if (BaDataPowerups.equippedPowerUps[i] == powerUp) {
                BaDataPowerups.Stop();
                return true;
            }
        }
        BaDataPowerups.Stop();
        return false;
    }
    
    /// <summary>
    /// Returns the lowest index below towersUnlocked that holds "None", or -1. For example, with
    /// towersUnlocked 2 and slots ["Archer1","None","None","None"], it returns 1. With
    /// ["Archer1","Bowyer1","None","None"], it returns -1 even though slots 2 and 3 are empty.
    /// </summary>
    int FindEmptyRecruitSlot() {
        BaDataPowerups.Start("Guest");
        int emptySlot = -1;

        for (int i = 0; i < BaDataPowerups.equippedPowerUps.Length; i++) {
			if( i < towersUnlocked && BaDataPowerups.equippedPowerUps[i] == "None" ) {
                emptySlot = i;
                 break;
            }
        }

        BaDataPowerups.Stop();
        return emptySlot;
    }

    /// <summary>
    /// Callers must first check that FindEmptyRecruitSlot is not -1, as the inspection state does,
    /// because the result is used directly as an array index.
    /// </summary>
    void MovePowerUpToRecruits() {
        BaDataPowerups.Start("Guest");
        int emptySlotIndex = FindEmptyRecruitSlot();
        BaDataPowerups.equippedPowerUps[emptySlotIndex] = (string)selectedPowerUp.userData;
        BaDataPowerups.Stop();

		// The element three levels above the clicked image is reparented under the chosen tower
		// slot, so the item leaves the list and appears in that slot.
		selectedPowerUp.transform.parent.parent.parent = towers[emptySlotIndex].transform;
		selectedPowerUp.transform.parent.parent.parent.GetComponent<iGUI.iGUIContainer>().refreshRect();
        parentList.refreshRect();
        totalPriceLabel.label.text = GetTotalPrice().ToString();
    }

    /// <summary>
    /// Only the first slot whose name matches is cleared. Its item is moved back under the list
    /// box, and that tower slot is re-laid out.
    /// </summary>
    void RemovePowerUpFromRecruits( iGUI.iGUIElement caller ) {
        BaDataPowerups.Start("Guest");
        for (int i = 0; i < BaDataPowerups.equippedPowerUps.Length; i++) {
            if ( (string)(caller.userData) == BaDataPowerups.equippedPowerUps[i] ) {
                BaDataPowerups.equippedPowerUps[i] = "None";
                caller.transform.parent.parent.parent = parentList.transform;
				towers[i].GetComponent<iGUI.iGUIContainer>().refreshRect();
                break;
            }
        }
        BaDataPowerups.Stop();

        parentList.refreshRect();

		totalPriceLabel.label.text = GetTotalPrice().ToString();
    }
    
    /// <summary>
    /// Adds the cost of each currency whose AlternateID contains "Gold" for every equipped entry
    /// other than "None". For example, items costing 100 and 50 gold give 150.
    /// </summary>
    int GetTotalPrice() {
        int totalPrice = 0;
        BaDataPowerups.Start("Guest");
        for (int i = 0; i < BaDataPowerups.equippedPowerUps.Length; i++) {
            LgBaseClass.DebugLog( "Equipped name: " + BaDataPowerups.equippedPowerUps[i] );
            if ( BaDataPowerups.equippedPowerUps[i] != "None" ) {
                LandevoResources.Item currentPowerUp = BaLandevoPowerups.GetPowerup( BaDataPowerups.equippedPowerUps[i] );
                foreach (LandevoResources.ItemCurrency currency in currentPowerUp.Currencies) {
                    if ( currency.AlternateID.Contains("Gold") ) {
                        totalPrice += (int)currency.Cost;
                    }
                }
            }
        }
        BaDataPowerups.Stop();
        return totalPrice;
    }

	//On fail called. Transition to the ShopScreen
	public void ShowCurrencyShortPopup(){
		BaPopupDialogueFsm.DisplayPopup( 
		                                BaGameStrings.GetString("PowerupDialogCoinStore:Title"), 
		                                BaGameStrings.GetString("PowerupDialogCoinStore:Body"), 
		                                BaGameStrings.GetString("PowerupDialogCoinStore:AcceptButtonTxt"), 
		                                BaGameStrings.GetString("PowerupDialogCoinStore:DeclineButtonTxt") );
	}

    public class SelectPowerUpsState : LgFsmState {
		protected BaPowerUpScreenFsm mainFsm;
		/// <summary>
		/// Set false only after the shortage popup is shown, so DoUpdate polls that popup's answer
		/// only in that case. EnterState sets it back to true.
		/// </summary>
		protected bool canAffordPurchase;
		
		public SelectPowerUpsState( LgFsm parent )
			: base( parent ) {
			mainFsm = (BaPowerUpScreenFsm)parent;
		}
		
		public override void DoUpdate() {
			foreach( int imageKey in mainFsm.imageRequests.Keys ) {
			}

			foreach( int index in mainFsm.requestRemovalList ) {
				mainFsm.imageRequests.Remove( index );
			}
			mainFsm.requestRemovalList.Clear();

			// DisplayPopup resets the popup answer to NoResponse, so an OkHit seen here comes from
			// the shortage popup and not from an earlier one.
			if( canAffordPurchase == false ) {
				switch( BaPopupDialogueFsm.QueryPopup() ) {
				case BaPopupDialogueFsm.PopupReturnValue.NoResponse:
					break;
				case BaPopupDialogueFsm.PopupReturnValue.CancelHit:
					break;
				case BaPopupDialogueFsm.PopupReturnValue.OkHit:
					LgCore.LoadLevel( "LoadingScreen" );
					break;
				}
			}
		}
		
		public override void EnterState() {
			LgBaseClass.DebugLog ("Enter State");
			LgiGUIManager.onlyInstance.AddListener( this );
			canAffordPurchase = true;
			mainFsm.totalPriceLabel.label.text = mainFsm.GetTotalPrice().ToString(); //Show the price right away, not only after buttons get pushed.
		}
		
		public override void ExitState() {
			LgiGUIManager.onlyInstance.RemoveListener( this );
		}
		
		public override bool iGUIClickEvent( iGUI.iGUIElement caller ) {

			// A click on an equipped item unequips it at once. A click on an unequipped item opens
			// the inspection window for it.
			if( caller.name.Contains("img_Image")){
				if( mainFsm.IsAmoungRecruits( (string)caller.userData ) ) {
					mainFsm.RemovePowerUpFromRecruits( caller );
				}else {
					mainFsm.selectedPowerUp = caller;
					mainFsm.SwapState( mainFsm.inspectPowerUpState );
				}
				
				return true;
			}else if( caller.name.Contains("Continue")){ //PowerUp Finished
				BaDataPlayer.Start( "Guest" );
				// The total may equal the player's gold exactly and still pass.
				if( mainFsm.GetTotalPrice() <= BaDataPlayer.Gold ) { //You have enough :)
					mainFsm.SwapState( mainFsm.confirmPurchaseState );
				}else { //You don't have enough. :(
					mainFsm.ShowCurrencyShortPopup();
					canAffordPurchase = false;
				}
				BaDataPlayer.Stop();
				return true;
			}else if( caller.name.Contains("MainMenu")){
				LgCore.LoadLevel( "TitleScreen" );
				return true;
			}else if( caller.name.Contains( "Help" ) ) {
				BaPopupDialogueFsm.DisplayPopup( BaGameStrings.GetString("PowerupDialogHelp:Title"), 
				                                BaGameStrings.GetString("PowerupDialogHelp:Body"),
				                                BaGameStrings.GetString("GenericDialog:Acknowledge") );
				return true;
			}
			return false;
		}
	};

	public class InspectPowerUpState : LgFsmState {
		protected BaPowerUpScreenFsm mainFsm;
		
		public InspectPowerUpState( LgFsm parent)
			: base( parent ) {
			mainFsm = (BaPowerUpScreenFsm)parent;
		}
		
		public override void DoUpdate() {
		}
		
		public override void EnterState() {
			LgiGUIManager.onlyInstance.AddListener(this);
			LandevoResources.Item selectedPowerUp = BaLandevoPowerups.GetPowerup( (string)mainFsm.selectedPowerUp.userData );

			LgiGUIManager.GetElement<iGUI.iGUILabel>("InspectorName").label.text = selectedPowerUp.Name;
			LgiGUIManager.GetElement<iGUI.iGUILabel>("InspectorPrice").label.text = selectedPowerUp.GetCurrencyCost( "Gold" ).ToString();
			LgiGUIManager.GetElement<iGUI.iGUILabel>("InspectorDescription").label.text = selectedPowerUp.Description;
			// The clicked element is cast to iGUIImage so its current texture can be copied into
			// the inspector.
			LgiGUIManager.GetElement<iGUI.iGUIImage>("InspectorImage").image = ((iGUI.iGUIImage)mainFsm.selectedPowerUp).image;
			
			LgiGUIManager.GetElement<iGUI.iGUIWindow>("InspectPowerUpPopup").setEnabled(true);
		}
		
		public override void ExitState() {
			LgiGUIManager.onlyInstance.RemoveListener(this);
			LgiGUIManager.GetElement<iGUI.iGUIWindow>("InspectPowerUpPopup").setEnabled(false);
		}
		
		public override bool iGUIClickEvent( iGUI.iGUIElement caller ) {
			bool handled = false;
			
			// Both branches return to the selection state. When no unlocked slot is free, the "too
			// many" popup is shown first and nothing is moved.
			if(caller.name.Contains("btn_Recruit")){
				if( mainFsm.FindEmptyRecruitSlot() != -1) {
					mainFsm.MovePowerUpToRecruits();
					mainFsm.SwapState( mainFsm.selectPowerUpsState );
				}else {
					BaPopupDialogueFsm.DisplayPopup(BaGameStrings.GetString("PowerupDialogTooMany:Title"),
					                                BaGameStrings.GetString("PowerupDialogTooMany:Body"),
					                                BaGameStrings.GetString("GenericDialog:Acknowledge")
					);
					mainFsm.SwapState( mainFsm.selectPowerUpsState );
				}
				
				handled = true;
			}
			if(caller.name.Contains("btn_Dismiss")){
				mainFsm.SwapState( mainFsm.selectPowerUpsState );
				handled = true;
			}

			return handled;
		}
	};
	
	public class ConfirmPurchaseState: LgFsmState {
		protected BaPowerUpScreenFsm mainFsm;
		
		public ConfirmPurchaseState( LgFsm parent)
			: base( parent ) {
			mainFsm = (BaPowerUpScreenFsm)parent;
		}
		
		/// <summary>
		/// BaDataPlayer is opened around the poll so the gold deduction happens inside the same
		/// Start/Stop pair. NoResponse matches no case, so nothing changes until the player
		/// answers.
		/// </summary>
		public override void DoUpdate() {
			BaDataPlayer.Start( "Guest" );
			switch( BaPopupDialogueFsm.QueryPopup() ) {
			case BaPopupDialogueFsm.PopupReturnValue.OkHit:
				// The current equipped total is charged at the moment of confirmation. The state
				// stays active after StartNextStage.
				BaDataPlayer.Gold -= mainFsm.GetTotalPrice();
				BaStaticArgs.StartNextStage();
				break;
			case BaPopupDialogueFsm.PopupReturnValue.CancelHit: //Go back to the selection
				mainFsm.SwapState( mainFsm.selectPowerUpsState );
				break;
			}
			BaDataPlayer.Stop();
		}
		
		public override void EnterState() {
			LgiGUIManager.onlyInstance.AddListener(this);

			// The body string is formatted with the total price. Showing the popup resets its
			// answer, so DoUpdate cannot act on a stale result.
			BaPopupDialogueFsm.DisplayPopup( BaGameStrings.GetString("PowerupDialogConfirm:Title"),
			                                BaGameStrings.GetString("PowerupDialogConfirm:Body", mainFsm.GetTotalPrice()),
			                                BaGameStrings.GetString("PowerupDialogConfirm:AcceptButtonTxt"),
			                                BaGameStrings.GetString("PowerupDialogConfirm:DeclineButtonTxt"));
		}
		
		public override void ExitState() {
			LgiGUIManager.onlyInstance.RemoveListener( this );
		}
	};
}
