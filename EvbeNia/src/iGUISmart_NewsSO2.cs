/*
 * Adds two plain buttons to the NewsSO layout of blue menu button, label and image, and keeps the
 * last awakened component statically.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_NewsSO2 : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIButtonMenuBlue54 buttonMenuBlue541;
	[HideInInspector]
	public iGUILabel label4;
	[HideInInspector]
	public iGUIImage image1;
	#endregion
	
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;
	/// <summary>
	/// Each Awake replaces it, so getInstance returns the last instance to wake.
	/// </summary>
	private static iGUISmart_NewsSO2 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmart_NewsSO2 getInstance() {
		return instance;
	}
	
}
