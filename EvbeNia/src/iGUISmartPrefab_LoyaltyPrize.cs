/*
 * Stores its component statically in Awake for getInstance, which returns the last copy to wake,
 * or null before any. The three ctn_ containers are visible in the Inspector, unlike the hidden
 * element fields.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_LoyaltyPrize : MonoBehaviour
{
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	// Instance of the class:
	private static iGUISmartPrefab_LoyaltyPrize instance;
	[HideInInspector] public iGUIImage image4;
	[HideInInspector] public iGUILabel label4;
	[HideInInspector] public iGUIContainer container16;

	void Awake() 
	{
		instance = this;
	}
	
	void Start()
	{
	}
	
	public static iGUISmartPrefab_LoyaltyPrize getInstance()
	{
		return instance;
	}
}
