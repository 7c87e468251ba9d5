/*
 * Holds two labels and an image of an iGUI element and keeps the last awakened component in a
 * static field for getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable9 : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUILabel label3;
	#endregion
	
	
	private static iGUISmart_Consumable9 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Consumable9 getInstance() {
		return instance;
	}
	
}
