/*
 * Holds four labels, a progress bar, seven containers, an image and a nested consumable element of
 * an iGUI quest element, and stores the last awakened component in a static field returned by
 * getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Quest : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUILabel label6;
	[HideInInspector]
	public iGUILabel label4;
	[HideInInspector]
	public iGUIProgressBar progressBar2;
	[HideInInspector]
	public iGUILabel label3;
	[HideInInspector]
	public iGUIContainer container9;
	[HideInInspector]
	public iGUIContainer container8;
	[HideInInspector]
	public iGUIContainer container7;
	[HideInInspector]
	public iGUIContainer container6;
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUIContainer container4;
	/// <summary>
	/// Typed as the Consumable7 smart component, so its own hidden fields are reachable through
	/// this reference.
	/// </summary>
	[HideInInspector]
	public iGUISmart_Consumable7 consumable71;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUILabel label5;
	#endregion
	
	
	private static iGUISmart_Quest instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Quest getInstance() {
		return instance;
	}
	
	public void button2_Click(iGUIButton caller) {
		
	}
}
