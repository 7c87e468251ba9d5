/*
 * Stores references to iGUI labels, images, containers and a progress bar, with a static slot that
 * Awake fills so other scripts can fetch the component through getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_TitleBar3 : MonoBehaviour {

	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIImage image2;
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
	/// Without HideInInspector these three containers stay visible in the Inspector, while the ones
	/// above are hidden.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	static iGUISmart_TitleBar3 instance;

	void Awake () {			
		instance = this;
	}

	// Use this for initialization
	void Start () {
			
	}

	/// <summary>
	/// Null until an instance has awakened.
	/// </summary>
	public static iGUISmart_TitleBar3 getInstance(){
		return instance;
	}
}
