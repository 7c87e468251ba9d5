/*
 * Holds references to two labels, five containers and an image of an iGUI element, and stores
 * whichever component Unity awakens last in a static field.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable6 : MonoBehaviour {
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
	
	
	private static iGUISmart_Consumable6 instance;
	
	// Use this for initialization
	void Awake () {
		// Unity calls Awake before any Start in the same scene load, so other scripts can use
		// getInstance from their Start.
		instance = this;
	}
	
	public static iGUISmart_Consumable6 getInstance() {
		return instance;
	}
	
}
