/*
 * Holds a title bar prefab's iGUI elements and exposes the component through a static reference
 * that Awake sets and getInstance reads. The reference is null before Awake and is replaced by
 * each later Awake. The three ctn_ containers show in the Inspector; the others are hidden but
 * still serialized.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_TitleBar : MonoBehaviour
{
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	// Instance of the class:
	private static iGUISmartPrefab_TitleBar instance;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIContainer container19;
	[HideInInspector] public iGUIImage image6;
	[HideInInspector] public iGUIContainer container18;
	[HideInInspector] public iGUILabel label8;
	[HideInInspector] public iGUILabel label7;
	[HideInInspector] public iGUIProgressBar progressBar1;
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUILabel label5;
	[HideInInspector] public iGUIPanelMenuMainChromeTop panelMenuMainChromeTop1;
	[HideInInspector] public iGUIImage image4;
	[HideInInspector] public iGUIContainer container16;
	[HideInInspector] public iGUIImage image1;

	void Awake() 
	{
		instance = this;
	}
	
	/// <summary>
	/// Empty, like the three handlers below, so none of them changes any state.
	/// </summary>
	void Start()
	{
	}
	
	public static iGUISmartPrefab_TitleBar getInstance()
	{
		return instance;
	}
	public void image2_Click(iGUIImage caller)
	{
	}
	public void label6_MouseOver(iGUILabel caller)
	{
	}
	public void container19_MouseOver(iGUIContainer caller)
	{
	}
}
