/*
 * Gathers the iGUI elements of a power-up screen and publishes the component through a static
 * accessor. Awake stores this component in a static field and getInstance returns that field, so
 * other scripts can reach the elements only after Awake has run on an active object, and earlier
 * calls return null. The element fields are never assigned in this class, so they hold whatever
 * Unity deserialized from the scene.
 */
using UnityEngine;
using iGUI;

public class iGUICode_PowerUpScreen : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_PowerUpScreen instance;
	/// <summary>
	/// HideInInspector keeps these public fields out of the Inspector, but Unity still serializes
	/// them with the scene.
	/// </summary>
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIButtonMenuHelp56 buttonMenuHelp561;
	[HideInInspector] public iGUIImage image4;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUIButtonMenu63 buttonMenu631;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIMenuStoreItem menuStoreItem1;
	[HideInInspector] public iGUIPanelMenuDialog panelMenuDialog1;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUISmart_TitleBar4 titleBar41;
	[HideInInspector] public iGUIPanelMenuStore panelMenuStore1;
	[HideInInspector] public iGUISmart_PowerUp powerUp1;
	[HideInInspector] public iGUISmart_TitleBar titleBar1;
	[HideInInspector] public iGUIWindow window1;
	[HideInInspector] public iGUIContainer container10;
	[HideInInspector] public iGUIButton button6;
	[HideInInspector] public iGUIContainer container9;
	[HideInInspector] public iGUIButton button5;
	[HideInInspector] public iGUIPanel panel2;
	[HideInInspector] public iGUIButton button4;
	[HideInInspector] public iGUIPanel panel1;
	[HideInInspector] public iGUIContainer container8;
	[HideInInspector] public iGUIButton button1;
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUILabel label5;
	[HideInInspector] public iGUILabel label4;
	[HideInInspector] public iGUIContainer ctn_Turkey;
	[HideInInspector] public iGUIScrollView scrollView1;
	[HideInInspector] public iGUILabel label3;
	[HideInInspector] public iGUIContainer container6;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIRoot root1;

	/// <summary>
	/// A later Awake on another copy of this component replaces the stored reference.
	/// </summary>
	void Awake() 
	{
		instance = this;
	}
	
	/// <summary>
	/// Returns the stored reference without checking it.
	/// </summary>
	public static iGUICode_PowerUpScreen getInstance()
	{
		return instance;
	}
}
