/*
 * Holds two labels, five containers and an image of an iGUI element; the first two quest
 * components hold a nested reference of this type.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable7 : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUILabel label3;
	#endregion
	
	
	private static iGUISmart_Consumable7 instance;
	
	// Use this for initialization
	void Awake () {
		// Runs before Start in the same scene load, so getInstance is already set when other
		// scripts start.
		instance = this;
	}
	
	public static iGUISmart_Consumable7 getInstance() {
		return instance;
	}
	
}
