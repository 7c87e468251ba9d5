/*
 * Holds the iGUI elements of a title screen and shares the component through a static reference
 * set in Awake and read by getInstance. Three container fields are visible in the Inspector. The
 * rest carry HideInInspector, so they are still serialized but hidden. Nothing here assigns or
 * reads any field, so their values come entirely from the scene.
 */
using UnityEngine;
using iGUI;

public class iGUICode_TitleScreen : MonoBehaviour
{
	/// <summary>
	/// Plain public fields, so they appear in the Inspector and can be wired there; each is null
	/// until assigned.
	/// </summary>
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	// Instance of the class:
	private static iGUICode_TitleScreen instance;
	[HideInInspector] public iGUIPanelDialog panelDialog1;
	[HideInInspector] public iGUISmart_NewsSO newsSO1;
	[HideInInspector] public iGUIContainer container19;
	[HideInInspector] public iGUIImage image6;
	[HideInInspector] public iGUIContainer container18;
	[HideInInspector] public iGUILabel label7;
	[HideInInspector] public iGUIProgressBar progressBar1;
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUILabel label5;
	[HideInInspector] public iGUIButtonMenuGreen64 buttonMenuGreen641;
	[HideInInspector] public iGUIButtonMenuBlue72 buttonMenuBlue721;
	[HideInInspector] public iGUIButtonMenuGreen83 buttonMenuGreen831;
	[HideInInspector] public iGUIButtonMenuGold47 buttonMenuGold473;
	[HideInInspector] public iGUIButtonMenuGold47 buttonMenuGold472;
	[HideInInspector] public iGUIPanelMenuDialog panelMenuDialog2;
	[HideInInspector] public iGUIPanelMenuDialog panelMenuDialog1;
	[HideInInspector] public iGUIPanelMenuMainChromeTop panelMenuMainChromeTop1;
	[HideInInspector] public iGUIPanelMenuMainChromeBottom panelMenuMainChromeBottom1;
	[HideInInspector] public iGUIImage image4;
	[HideInInspector] public iGUIContainer container16;
	[HideInInspector] public iGUIContainer container15;
	[HideInInspector] public iGUIContainer container14;
	[HideInInspector] public iGUIContainer container13;
	[HideInInspector] public iGUIImage image3;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIContainer container9;
	[HideInInspector] public iGUIContainer container8;
	[HideInInspector] public iGUIContainer container7;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIRoot root1;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIContainer container1;

	/// <summary>
	/// For objects active at scene load, Awake runs before any Start, so other scripts may call
	/// getInstance from their own Start.
	/// </summary>
	void Awake() 
	{
		instance = this;
	}
	
	/// <summary>
	/// Empty; the object does no further setup after Awake.
	/// </summary>
	void Start()
	{
	}
	
	public static iGUICode_TitleScreen getInstance()
	{
		return instance;
	}
	/// <summary>
	/// Calling this changes no state.
	/// </summary>
	public void buttonMenuGreen641_Click(iGUIButtonMenuGreen64 caller)
	{
	}
}
