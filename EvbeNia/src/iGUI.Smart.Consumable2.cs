/*
 * Exposes one button, two labels, four containers and an image of an iGUI element, plus a static
 * handle to the latest awakened instance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable2 : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUILabel label3;
	#endregion
	
	
	private static iGUISmart_Consumable2 instance;
	
	// Use this for initialization
	void Awake () {
		// Each Awake replaces the stored reference.
		instance = this;
	}
	
	/// <summary>
	/// Returns null if no instance has awoken yet.
	/// </summary>
	public static iGUISmart_Consumable2 getInstance() {
		return instance;
	}
	
}
