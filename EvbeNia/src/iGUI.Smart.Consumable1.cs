/*
 * Holds hidden references to the buttons, labels, containers and image of an iGUI element, with a
 * static accessor to the last component Unity has awoken.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable1 : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUIButton button2;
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
	public iGUIButton button1;
	[HideInInspector]
	public iGUILabel label3;
	#endregion
	
	
	/// <summary>
	/// Overwritten by every Awake, so with several copies in a scene the last one to wake wins.
	/// </summary>
	private static iGUISmart_Consumable1 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Consumable1 getInstance() {
		return instance;
	}
	
}
