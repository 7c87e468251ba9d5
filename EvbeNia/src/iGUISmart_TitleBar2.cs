/*
 * Keeps public references to iGUI containers, labels, images, a progress bar and a top chrome
 * panel, and registers the component in a static field during Awake so getInstance can return it.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_TitleBar2 : MonoBehaviour {

	/// <summary>
	/// HideInInspector keeps these fields serialized but hides them from the Inspector.
	/// </summary>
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
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	static iGUISmart_TitleBar2 instance;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
			
	}

	/// <summary>
	/// Returns whichever instance ran Awake last, or null before any has.
	/// </summary>
	public static iGUISmart_TitleBar2 getInstance(){
		return instance;
	}
}
