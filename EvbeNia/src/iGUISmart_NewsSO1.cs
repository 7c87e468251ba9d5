/*
 * Mirrors the NewsSO element layout with its own static instance, set in Awake and read through
 * getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_NewsSO1 : MonoBehaviour {
	#region Generated Code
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
	/// Overwritten by each Awake.
	/// </summary>
	private static iGUISmart_NewsSO1 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmart_NewsSO1 getInstance() {
		return instance;
	}
	
}
