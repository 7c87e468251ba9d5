/*
 * Stores its component in a static field on Awake so getInstance can hand the store's iGUI
 * elements to other scripts; before that it returns null.
 */
using UnityEngine;
using iGUI;

public class iGUICode_Store : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_Store instance;
	[HideInInspector] public iGUIPanelMenuMainChromeBottom panelMenuMainChromeBottom1;
	[HideInInspector] public iGUIPanelMenuStore panelMenuStore1;
	[HideInInspector] public iGUIListBox listBox1;
	[HideInInspector] public iGUIButtonMenuGreen64 buttonMenuGreen641;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_Store getInstance()
	{
		return instance;
	}
	/// <summary>
	/// Empty body; neither this handler nor the one below changes any state.
	/// </summary>
	public void buttonMenu631_Click(iGUIButtonMenu63 caller)
	{
	}
	public void listBox1_MouseOver(iGUIListBox caller)
	{
	}
}
