/*
 * Holds references to iGUI elements, among them a dialog panel, a top chrome panel and a progress
 * bar, and records itself in a static field during Awake so getInstance can return it.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_TitleBar4 : MonoBehaviour {

	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIPanelMenuDialog panelMenuDialog1;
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
	public iGUIProgressBar progressBar1;
	[HideInInspector]
	public iGUILabel label6;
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
	/// <summary>
	/// These containers lack HideInInspector, so they can be set in the Inspector.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	static iGUISmart_TitleBar4 instance;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
			
	}

	/// <summary>
	/// When several instances exist, the last to run Awake wins; before any Awake this returns
	/// null.
	/// </summary>
	public static iGUISmart_TitleBar4 getInstance(){
		return instance;
	}
}
