/*
 * Keeps references to a character popup's widgets: the hidden image, button, two containers and
 * label, plus three ctn_ containers visible in the inspector. Other code gets the component
 * through the static accessor once Awake has run.
 */
using UnityEngine;

public class iGUISmart_iGUICharacterPopup1 : MonoBehaviour {
	
	[HideInInspector]
	public iGUI.iGUIImage image1;
	[HideInInspector]
	public iGUIButtonMenuBlue54 buttonMenuBlue543;
	[HideInInspector]
	public iGUI.iGUIContainer container17;
	[HideInInspector]
	public iGUI.iGUILabel label5;
	[HideInInspector]
	public iGUI.iGUIContainer container16;
	/// <summary>
	/// Unlike the fields above, these show in the inspector.
	/// </summary>
	public iGUI.iGUIContainer ctn_TitleScreen;
	public iGUI.iGUIContainer ctn_PlayMenu;
	public iGUI.iGUIContainer ctn_MainMenu;
	private static iGUISmart_iGUICharacterPopup1 instance;
	/// <summary>
	/// The most recently awoken instance replaces any earlier one, and the accessor returns null
	/// before then.
	/// </summary>
	void Awake()         { instance = this; }
	// Use this for initialization
	void Start () {
	}
	
	
	public static iGUISmart_iGUICharacterPopup1 getInstance() { return instance; }
}
