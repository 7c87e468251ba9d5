/*
 * Holds references to iGUI containers, labels, images and a progress bar, and publishes itself
 * through a static field filled in Awake, so getInstance returns null until some instance has
 * awakened.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_TitleBar1 : MonoBehaviour {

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
	/// <summary>
	/// These three containers have no HideInInspector attribute, unlike the fields above, so they
	/// are shown in the Inspector.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;


	static iGUISmart_TitleBar1 instance;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {

	}

	public static iGUISmart_TitleBar1 getInstance(){
		return instance;
	}
}
