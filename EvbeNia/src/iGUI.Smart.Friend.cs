/*
 * References the labels, containers, image and a gold menu button of an iGUI element, and exposes
 * the last awakened component through getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Friend : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUILabel label3;
	[HideInInspector]
	public iGUIContainer container7;
	[HideInInspector]
	public iGUIContainer container6;
	[HideInInspector]
	public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUILabel label2;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIContainer container1;
	#endregion
	
	
	/// <summary>
	/// Only Awake writes it, so with several instances the last one to wake is returned.
	/// </summary>
	private static iGUISmart_Friend instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Friend getInstance() {
		return instance;
	}
	
	public void button2_Click(iGUIButton caller) {
		
	}
}
