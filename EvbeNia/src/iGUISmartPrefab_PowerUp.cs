/*
 * Makes a power-up prefab's iGUI elements available through getInstance, which returns the static
 * reference from the most recent Awake, or null before any Awake has run.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_PowerUp : MonoBehaviour
{
	// Instance of the class:
	private static iGUISmartPrefab_PowerUp instance;
	[HideInInspector] public iGUIImage image3;
	[HideInInspector] public iGUIContainer container13;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIContainer container11;
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUILabel label4;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUISmartPrefab_PowerUp getInstance()
	{
		return instance;
	}
}
