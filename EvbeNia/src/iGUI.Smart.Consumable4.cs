/*
 * Holds two labels, three containers and an image of an iGUI element, and records the most
 * recently awakened component for getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable4 : MonoBehaviour {
	#region Generated Code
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
	
	
	/// <summary>
	/// Null until an instance wakes; each later Awake overwrites it.
	/// </summary>
	private static iGUISmart_Consumable4 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Consumable4 getInstance() {
		return instance;
	}
	
}
