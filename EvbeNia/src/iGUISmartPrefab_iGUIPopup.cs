/*
 * Holds hidden references to dialog panels, a window, a panel, a gradient, a blue menu button and
 * other elements of an iGUI popup, and exposes the last awakened component statically.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_iGUIPopup : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIPanelMenuDialog panelMenuDialog1;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIPanel panel1;
	[HideInInspector]
	public iGUIWindow window2;
	[HideInInspector]
	public iGUIButtonMenuBlue54 buttonMenuBlue543;
	[HideInInspector]
	public iGUIContainer container17;
	[HideInInspector]
	public iGUILabel label5;
	[HideInInspector]
	public iGUIPanelMenuDialog panelMenuDialog3;
	[HideInInspector]
	public iGUIContainer container16;
	[HideInInspector]
	public iGUIGradient gradient1;
	#endregion
	
	/// <summary>
	/// Visible in the Inspector, unlike the hidden generated fields above.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;
	/// <summary>
	/// Null until Awake runs.
	/// </summary>
	private static iGUISmartPrefab_iGUIPopup instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmartPrefab_iGUIPopup getInstance() {
		return instance;
	}
	
}
