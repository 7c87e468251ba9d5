/*
 * Keeps two labels, three containers and an image of an iGUI element reachable, with the last
 * awakened component stored statically.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable3 : MonoBehaviour {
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
	/// Shared by all instances; the last to run Awake replaces it.
	/// </summary>
	private static iGUISmart_Consumable3 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Consumable3 getInstance() {
		return instance;
	}
	
}
