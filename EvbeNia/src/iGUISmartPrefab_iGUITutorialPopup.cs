/*
 * Holds hidden references to a gold menu button, a dialog panel, containers and a label of an iGUI
 * tutorial popup, plus three Inspector-visible containers, with a static accessor.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_iGUITutorialPopup : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIPanelDialog panelDialog1;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIContainer container17;
	[HideInInspector]
	public iGUILabel label5;
	[HideInInspector]
	public iGUIContainer container16;
	#endregion
	
	/// <summary>
	/// Lack HideInInspector, so they show in the Inspector.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;
	/// <summary>
	/// Replaced by every Awake; null before the first.
	/// </summary>
	private static iGUISmartPrefab_iGUITutorialPopup instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmartPrefab_iGUITutorialPopup getInstance() {
		return instance;
	}
	
}
