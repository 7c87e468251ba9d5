/*
 * Keeps a gold menu button, an image, a label and a container of an iGUI element, plus three
 * Inspector-visible containers and a static instance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_LoyaltyPrize : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector]
	public iGUIImage image4;
	[HideInInspector]
	public iGUILabel label4;
	[HideInInspector]
	public iGUIContainer container16;
	#endregion
	
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;
	/// <summary>
	/// Each Awake overwrites it, so the last to wake wins.
	/// </summary>
	private static iGUISmart_LoyaltyPrize instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmart_LoyaltyPrize getInstance() {
		return instance;
	}
	
}
