/*
 * Holds four labels, a progress bar, seven containers and an image of an iGUI element, with no
 * nested consumable, and keeps the last awakened component in a static field.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Quest3 : MonoBehaviour {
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
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUILabel label5;
	#endregion
	
	
	/// <summary>
	/// Null before any Awake; afterwards the most recently awakened instance.
	/// </summary>
	private static iGUISmart_Quest3 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Quest3 getInstance() {
		return instance;
	}
	
	public void button2_Click(iGUIButton caller) {
		
	}
}
