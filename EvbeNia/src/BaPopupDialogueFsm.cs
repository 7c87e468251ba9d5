#define ENABLE_ASSERTS

using UnityEngine;
using System.Collections.Generic;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using iGUI;

//Manages popup box display and logic in game. 
//You can set multiple boxes, but only one displays at a time.
//The last one added shows.
public class BaPopupDialogueFsm : LgPersistentFsm {
	/// <summary>
	/// The underlying numbers are fixed at 0, 1 and 2. NoResponse is the value a caller sees until
	/// a button is pressed, and the value comes back to it each time a popup opens.
	/// </summary>
	public enum PopupReturnValue{
		OkHit = 0,
		CancelHit,
		NoResponse,
		Confirm = OkHit,
		OK = OkHit,
	};

	public static class PopupResult { public const PopupReturnValue OK = PopupReturnValue.OkHit; }

	const string popupGameObjectName = "iGUIPopupPrefab(Clone)";
	
	//Dictionary of Characters mapped to Texture names
	public static Dictionary< PopupCharacter, string > CharacterHash;
	
	/// <summary>
	/// The constructor sets this, so the most recently constructed instance wins. Every static
	/// method dereferences it, so calling one before construction throws.
	/// </summary>
	public static BaPopupDialogueFsm onlyInstance;
	DisplayPopupState displayPopupState;
	PopupReturnValue   returnValue;

	iGUI.iGUIElement    systemPopupElement          = null;
	iGUI.iGUIElement    bigCharacterPopupElement    = null;
	iGUI.iGUIElement    smallCharacterPopupElement  = null;

	PopupType currentPopupType;

	public BaPopupDialogueFsm( string name )
		: base( name ) {
		onlyInstance = this;
		displayPopupState = new DisplayPopupState( this );
	}

	/// <summary>
	/// The lookup keys must be unique, because Add throws on a duplicate key. A character that is
	/// left out here resolves to a null texture name in SetPopupCharacter.
	/// </summary>
	static BaPopupDialogueFsm(){
		CharacterHash = new Dictionary<PopupCharacter, string>();
		CharacterHash.Add ( PopupCharacter.Bard, "bard" );
		CharacterHash.Add ( PopupCharacter.Wizard, "wizard" );
		CharacterHash.Add ( PopupCharacter.ElfArcher, "archer" );
		CharacterHash.Add ( PopupCharacter.KingSkeleton, "king" );
		CharacterHash.Add ( PopupCharacter.SkeletonMinion, "warrior" );
		CharacterHash.Add ( PopupCharacter.TrollBoss, "troll" );
	}

	/// <summary>
	/// All three popup elements are cleared and will be created again the next time they are
	/// needed. SwapState(null) leaves the machine in the null state that the creation checks
	/// accept.
	/// </summary>
	public override void Start() {
		LgFsmManager.onlyInstance.AddListener( this );
		
		systemPopupElement = null;
		smallCharacterPopupElement = null;
		bigCharacterPopupElement = null;
		currentPopupType = PopupType.None;
		returnValue = PopupReturnValue.NoResponse;
		SwapState( null );
	}

	/// <summary>
	/// The listener is removed before Start adds it again, so a scene load does not register this
	/// machine twice.
	/// </summary>
	public override void DoOnApplicationLoadScene()
	{
		LgFsmManager.onlyInstance.RemoveListener( this );
		Start ();
	}

	//Stop showing the current popup.
	public static void ForceHidePopup() {
		onlyInstance.SwapState( null );
	}

	//Simply have a body of text, and an accept button to dismiss the dialog
	public static void DisplayPopup( string title, string message ) {
		DisplayPopup( title, message, null, null );
	}
	//Add a body of text and custom accept text.
	public static void DisplayPopup( string title, string message, string okText ) {
		DisplayPopup( title, message, okText, null );
	}

	//Display a box of text and buttons for response, Example Yes/No options.
	public static void DisplayPopup( string title, string message, string okText, string cancelText ) {
		LgBaseClass.DebugLog ("Display was called!");

		// The element is created only once and reused by later calls. Only its labels and buttons
		// are rewritten.
		if( onlyInstance.systemPopupElement == null) {
			onlyInstance.systemPopupElement = LgiGUIManager.AddSmartObject( "iGUIPopup", LgiGUIManager.GetRoot() );
		}
		
		onlyInstance.returnValue = PopupReturnValue.NoResponse;
		LgiGUIManager.GetElement<iGUILabel>("lbl_Title", onlyInstance.systemPopupElement ).label.text = title;
		LgiGUIManager.GetElement<iGUILabel>("lbl_Content", onlyInstance.systemPopupElement ).label.text = message;
	
		LgiGUICustomElement okButton = null, cancelButton = null;
		okButton = LgiGUIManager.GetElement<LgiGUICustomElement>( "btn_OkButton", onlyInstance.systemPopupElement );
		cancelButton = LgiGUIManager.GetElement<LgiGUICustomElement>( "btn_CancelButton", onlyInstance.systemPopupElement );
		if( cancelText == null ) {
			cancelButton.setEnabled( false );
		} else {
			cancelButton.setEnabled( true );
			cancelButton.label.text = cancelText;
			cancelButton.clickCallback = LgiGUIManager.CustomElementDispatchEvent_Click;
		}
	
		okButton.setEnabled( true );
		if( okText == null ) {
			okText = BaGameStrings.GetString("GenericDialog:Acknowledge");
		}
		okButton.label.text = okText;
		okButton.clickCallback = LgiGUIManager.CustomElementDispatchEvent_Click;
		
		// The type must be set before SwapState, because EnterState reads it to choose which
		// element to enable.
		onlyInstance.currentPopupType = PopupType.System;
		onlyInstance.SwapState( onlyInstance.displayPopupState );
	}

	//Add a body of text with a specific character face.
	public static void DisplayPopup( PopupCharacter character, string title, string subtitle, string message ) {
		DisplayCharacterPopup(character, title, subtitle, message, null, null);
	}
	//Add a body of text with a specific character face. Add custom text to a defined OK button.
	public static void DisplayPopup( PopupCharacter character, string title, string subtitle, string message, string okText ) {
		DisplayCharacterPopup(character, title, subtitle, message, okText, null);
	}
	//Add a body of text with a specific character face. Add custom text to a defined OK and Cancel button.
	public static void DisplayPopup( PopupCharacter character, string title, string subtitle, string message, string okText, string cancelText ) {
		DisplayCharacterPopup(character, title, subtitle, message, okText, cancelText);
	}

	//Add a body of text with a specific character face. Add custom text to a defined OK and Cancel button.
	public static void DisplayCharacterPopup( PopupCharacter character, string title, string subtitle, string message, string okText, string cancelText ) {
		LgBaseClass.DebugLog ("Display Character Popup was called!");
		
		// A new popup is allowed only from the null state or over a tutorial popup. If the check
		// fails it only asserts, and execution continues.
		if( onlyInstance.IsNullState() || onlyInstance.currentPopupType == PopupType.SmallCharacter ) { //If we are in the null state, allow creating a new popup.
		} else {
			LgBaseClass.DebugAssert( false, "Error creating popup: " + title +  " Can not create multiple popups at the same time. Current state: " + onlyInstance.GetCurrentStateName() );
		}	
		
		if( onlyInstance.bigCharacterPopupElement == null) {
			onlyInstance.bigCharacterPopupElement = LgiGUIManager.AddSmartObject( "iGUICharacterPopup", LgiGUIManager.GetRoot() );
		}
		
		onlyInstance.returnValue = PopupReturnValue.NoResponse;

		// An unknown character produces a lookup with a null texture name.
		SetPopupCharacter( character, LgiGUIManager.GetElement<iGUIImage>( "img_Character", onlyInstance.bigCharacterPopupElement ) );
		LgiGUIManager.GetElement<iGUILabel>("lbl_Title", onlyInstance.bigCharacterPopupElement ).label.text = title;
		LgiGUIManager.GetElement<iGUILabel>("lbl_Subtitle", onlyInstance.bigCharacterPopupElement ).label.text = subtitle;
		LgiGUIManager.GetElement<iGUILabel>("lbl_Content", onlyInstance.bigCharacterPopupElement ).label.text = message;
		
		LgiGUICustomElement okButton = null, cancelButton = null;
		okButton = LgiGUIManager.GetElement<LgiGUICustomElement>( "btn_OkButton", onlyInstance.bigCharacterPopupElement );
		cancelButton = LgiGUIManager.GetElement<LgiGUICustomElement>( "btn_CancelButton", onlyInstance.bigCharacterPopupElement );
		if( cancelText == null ) {
			okButton.setEnabled( true );
			cancelButton.setEnabled( false );
		} else {
			okButton.setEnabled( true );
			cancelButton.setEnabled( true );
			cancelButton.label.text = cancelText;
			cancelButton.clickCallback = LgiGUIManager.CustomElementDispatchEvent_Click;
		}
		
		if( okText == null ) {
			okText = BaGameStrings.GetString("GenericDialog:Acknowledge");
		}
		okButton.label.text = okText;
		okButton.clickCallback = LgiGUIManager.CustomElementDispatchEvent_Click;
		
		onlyInstance.currentPopupType = PopupType.LargeCharacter;
		onlyInstance.SwapState( onlyInstance.displayPopupState );
	}

	//Same as a character popup, but smaller in size and specific alignment settings.
	public static void DisplayTutorialPopup( PopupCharacter character, SmallPopupAlignment alignment, string message, bool showOKButton ) {
		LgBaseClass.DebugLog ("Display Tutorial Popup was called!");
		
		// The rule is the same as for the character popup, so one tutorial hint can replace
		// another directly.
		if( onlyInstance.IsNullState() || onlyInstance.currentPopupType == PopupType.SmallCharacter ) { //If we are in the null state, allow creating a new popup.
		} else {
			LgBaseClass.DebugAssert( false, "Error creating popup: " + message +  " Can not create multiple popups at the same time. Current state: " + onlyInstance.GetCurrentStateName() );
		}	
		
		if( onlyInstance.smallCharacterPopupElement == null) {
			onlyInstance.smallCharacterPopupElement = LgiGUIManager.AddSmartObject( "iGUITutorialPopup", LgiGUIManager.GetRoot() );
		}
		
		onlyInstance.returnValue = PopupReturnValue.NoResponse;
		
		SetPopupCharacter( character, LgiGUIManager.GetElement<iGUIImage>( "img_Character", onlyInstance.smallCharacterPopupElement ) );
		
		iGUIContainer ctn_Container = LgiGUIManager.GetElement<iGUIContainer>( "ctn_Panel", onlyInstance.smallCharacterPopupElement );
		// Y is given as a fraction of the parent, so 0, 0.5 and 1 place the panel at the top,
		// middle and bottom. Any other alignment value leaves the previous Y unchanged.
		switch( alignment ) {
		case SmallPopupAlignment.Top:
			ctn_Container.setY( 0f );
			break;
		case SmallPopupAlignment.Center:
			ctn_Container.setY( 0.5f );
			break;
		case SmallPopupAlignment.Bottom:
			ctn_Container.setY( 1f );
			break;
		}
		ctn_Container.refreshRect();
		
		iGUILabel lbl_Tutorial = LgiGUIManager.GetElement<iGUILabel>("lbl_Content", onlyInstance.smallCharacterPopupElement );
		lbl_Tutorial.label.text = message;

		LgiGUICustomElement okButton = LgiGUIManager.GetElement<LgiGUICustomElement>( "btn_OkButton", onlyInstance.smallCharacterPopupElement );
		// The 95 right margin keeps the text clear of the OK button. Without the button, the text
		// takes the full width.
		if( showOKButton ) {
			okButton.enabled = true;
			okButton.clickCallback = LgiGUIManager.CustomElementDispatchEvent_Click;
			lbl_Tutorial.margin.right = 95;
		} else {
			okButton.enabled = false;
			lbl_Tutorial.margin.right = 0;
		}
		lbl_Tutorial.refreshRect();

		onlyInstance.currentPopupType = PopupType.SmallCharacter;
		onlyInstance.SwapState( onlyInstance.displayPopupState );
	}

	//Query for the response.
	//Returns OkHit, CancelHit if a answer is recieved.
	//Returns NoResponse if the popup is still open.
	public static PopupReturnValue QueryPopup() {
		return onlyInstance.returnValue;
	}

	public static void SetPopupCharacter( PopupCharacter character, iGUIImage targetImage ) {
		iGUIImage img_Character = targetImage;
		string characterTexture = string.Empty;
		// A missing key does not throw here. TryGetValue leaves characterTexture as null in that
		// case.
		CharacterHash.TryGetValue( character, out characterTexture );
		img_Character.image = LgBaseClass.FindTexture( characterTexture );
	}
	
	public class DisplayPopupState: LgFsmState {
		protected BaPopupDialogueFsm mainFsm;
		public DisplayPopupState( LgFsm parent )
			: base( parent ) {
			mainFsm = (BaPopupDialogueFsm)parent;
		}
		
		public override void DoUpdate() {
		}
		
		/// <summary>
		/// returnValue is reset here, so an answer from a previous popup cannot leak into this one.
		/// </summary>
		public override void EnterState() {
			LgBaseClass.DebugLog ("PopupDisplay State");
			LgiGUIManager.onlyInstance.AddListener( this );
			mainFsm.returnValue = PopupReturnValue.NoResponse;

			if( mainFsm.currentPopupType == PopupType.System )
				mainFsm.systemPopupElement.setEnabled( true );
			
			if( mainFsm.currentPopupType == PopupType.SmallCharacter )
				mainFsm.smallCharacterPopupElement.setEnabled( true );
			
			if( mainFsm.currentPopupType == PopupType.LargeCharacter )
				mainFsm.bigCharacterPopupElement.setEnabled( true );
		}
		
		/// <summary>
		/// This disables every popup element made so far, so a popup replaced by one of another
		/// type does not stay on screen; EnterState then enables the current one.
		/// </summary>
		public override void ExitState() {
			LgiGUIManager.onlyInstance.RemoveListener( this );

			if( mainFsm.systemPopupElement != null )
				mainFsm.systemPopupElement.setEnabled( false );
			
			if( mainFsm.smallCharacterPopupElement != null )
				mainFsm.smallCharacterPopupElement.setEnabled( false );
			
			if( mainFsm.bigCharacterPopupElement != null )
				mainFsm.bigCharacterPopupElement.setEnabled( false );
		}
		
		/// <summary>
		/// The match is by substring, so any element whose name contains the button name counts as
		/// that button. The answer is stored before SwapState(null) so that it survives ExitState.
		/// </summary>
		public override bool iGUIClickEvent( iGUIElement caller ) {
			if( caller.name.Contains( "btn_OkButton" ) ) {
				mainFsm.returnValue = PopupReturnValue.OkHit;
				mainFsm.SwapState( null );
				return true;
			}
			if( caller.name.Contains( "btn_CancelButton" ) ) {
				mainFsm.returnValue = PopupReturnValue.CancelHit;
				mainFsm.SwapState( null );
				return true;
			}
			return false;
		}
	};
}
