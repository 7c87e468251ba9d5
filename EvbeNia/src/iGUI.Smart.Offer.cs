/*
 * Keeps an image and a label of an iGUI element and stores the last awakened component statically
 * for getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Offer : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUILabel label3;
	#endregion
	
	
	private static iGUISmart_Offer instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Offer getInstance() {
		return instance;
	}
	
}
