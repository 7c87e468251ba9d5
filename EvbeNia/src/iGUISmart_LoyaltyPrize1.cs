/*
 * Holds the same hidden element references and Inspector-visible containers as the loyalty prize
 * component, with its own static instance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_LoyaltyPrize1 : MonoBehaviour {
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
	/// Independent of the other loyalty class; set only here in Awake.
	/// </summary>
	private static iGUISmart_LoyaltyPrize1 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	void Start () {
	}
	
	public static iGUISmart_LoyaltyPrize1 getInstance() {
		return instance;
	}
	
}
