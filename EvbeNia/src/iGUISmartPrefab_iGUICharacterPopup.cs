/*
 * Holds hidden references to containers, images, coloured menu buttons and dialog panels of an
 * iGUI popup, plus three Inspector-visible containers, and keeps the last awakened component in a
 * static field.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_iGUICharacterPopup : MonoBehaviour {
	#region Generated Code
	/// <summary>
	/// Hidden from the Inspector yet still serialized because they are public, so scene-assigned
	/// references persist.
	/// </summary>
	[HideInInspector]
	public iGUIContainer container6;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector]
	public iGUIButtonMenuBlue54 buttonMenuBlue541;
	[HideInInspector]
	public iGUIButtonMenuGreen64 buttonMenuGreen641;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIPanelMenuDialog panelMenuDialog1;
	[HideInInspector]
	public iGUIPanelDialog panelDialog1;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIButtonMenuBlue54 buttonMenuBlue543;
	[HideInInspector]
	public iGUIContainer container17;
	[HideInInspector]
	public iGUILabel label5;
	[HideInInspector]
	public iGUIContainer container16;
	#endregion
	
	/// <summary>
	/// Shown in the Inspector and left for assignment there.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;
	/// <summary>
	/// Written by each Awake, so the last instance to wake is the one returned.
	/// </summary>
	private static iGUISmartPrefab_iGUICharacterPopup instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmartPrefab_iGUICharacterPopup getInstance() {
		return instance;
	}
	
}
