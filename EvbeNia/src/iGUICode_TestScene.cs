/*
 * Gives other scripts access to a test scene's iGUI elements through a static reference assigned
 * in Awake and returned by getInstance, which is null until Awake runs.
 */
using UnityEngine;
using iGUI;

public class iGUICode_TestScene : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_TestScene instance;
	[HideInInspector] public iGUIMenuStoreItem menuStoreItem2;
	[HideInInspector] public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector] public iGUIImage image3;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIButtonMenu63 buttonMenu631;
	[HideInInspector] public iGUIMenuStoreItem menuStoreItem1;
	[HideInInspector] public iGUIPanelMenuMainChromeTop panelMenuMainChromeTop1;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUIRoot root1;

	/// <summary>
	/// Each Awake overwrites the shared reference.
	/// </summary>
	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_TestScene getInstance()
	{
		return instance;
	}
	/// <summary>
	/// This handler and the two below have empty bodies, so calling any of them changes nothing.
	/// </summary>
	public void image1_Click(iGUIImage caller)
	{
	}
	public void buttonMenu631_Click(iGUIButtonMenu63 caller)
	{
	}
	public void buttonMenuGold471_Click(iGUIButtonMenuGold47 caller)
	{
	}
}
