/*
 * Exposes an offer prefab's three iGUI elements through a static reference that Awake sets;
 * getInstance returns the last copy woken.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_Offer : MonoBehaviour
{
	// Instance of the class:
	private static iGUISmartPrefab_Offer instance;
	[HideInInspector] public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUILabel label3;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUISmartPrefab_Offer getInstance()
	{
		return instance;
	}
}
