/*
 * Keeps the iGUI elements of a quest screen reachable from other scripts through one static
 * reference set in Awake. getInstance yields null until Awake has run, and if several copies wake,
 * the last one wins.
 */
using UnityEngine;
using iGUI;

public class iGUICode_QuestScreen : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_QuestScreen instance;
	/// <summary>
	/// These public fields are hidden in the Inspector yet still serialized, so their values come
	/// from the scene.
	/// </summary>
	[HideInInspector] public iGUILabel label3;
	[HideInInspector] public iGUIContainer container7;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIContainer container6;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUISmart_Quest5 quest51;
	[HideInInspector] public iGUISmartPrefab_Quest iGUISmartPrefab_Quest1;
	[HideInInspector] public iGUISmart_Friend friend1;
	[HideInInspector] public iGUIButtonMenuHelp56 buttonMenuHelp561;
	[HideInInspector] public iGUIFloatVerticalSlider floatVerticalSlider1;
	[HideInInspector] public iGUIPanelMenuDialog panelMenuDialog2;
	[HideInInspector] public iGUISmart_Consumable consumable1;
	[HideInInspector] public iGUISmart_Quest quest1;
	[HideInInspector] public iGUISmart_TitleBar1 titleBar11;
	[HideInInspector] public iGUILabel label5;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_QuestScreen getInstance()
	{
		return instance;
	}
	/// <summary>
	/// The body is empty, so calling it changes nothing.
	/// </summary>
	public void button2_Click(iGUIButton caller)
	{
	}
}
