/*
 * Holds hidden references to containers, images, labels, a progress bar and a chrome-top panel of
 * an iGUI title bar, plus three Inspector-visible containers, and publishes the last awakened
 * component through getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_TitleBar : MonoBehaviour {
	#region Generated Code
	/// <summary>
	/// Public but hidden, so they stay serialized without cluttering the Inspector.
	/// </summary>
	[HideInInspector]
	public iGUIContainer container19;
	[HideInInspector]
	public iGUIImage image6;
	[HideInInspector]
	public iGUIContainer container18;
	[HideInInspector]
	public iGUILabel label8;
	[HideInInspector]
	public iGUILabel label7;
	[HideInInspector]
	public iGUIImage image5;
	[HideInInspector]
	public iGUIProgressBar progressBar1;
	[HideInInspector]
	public iGUILabel label6;
	[HideInInspector]
	public iGUIContainer container17;
	[HideInInspector]
	public iGUILabel label5;
	[HideInInspector]
	public iGUIPanelMenuMainChromeTop panelMenuMainChromeTop1;
	[HideInInspector]
	public iGUIImage image4;
	[HideInInspector]
	public iGUIContainer container16;
	[HideInInspector]
	public iGUIImage image1;
	#endregion
	
	/// <summary>
	/// Public and without HideInInspector, so these three containers appear in the Inspector for
	/// manual assignment, unlike the generated fields above.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;
	/// <summary>
	/// Written only in Awake; the last instance to wake is returned.
	/// </summary>
	private static iGUISmart_TitleBar instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmart_TitleBar getInstance() {
		return instance;
	}
	
}
