/*
 * Keeps a quest prefab's iGUI elements, including a progress bar and a consumable element,
 * reachable through a static reference assigned in Awake. As all copies share the reference,
 * getInstance yields the last copy to wake.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_Quest : MonoBehaviour
{
	// Instance of the class:
	private static iGUISmartPrefab_Quest instance;
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUILabel label4;
	[HideInInspector] public iGUIProgressBar progressBar2;
	[HideInInspector] public iGUILabel label3;
	[HideInInspector] public iGUIContainer container9;
	[HideInInspector] public iGUIContainer container8;
	[HideInInspector] public iGUIContainer container7;
	[HideInInspector] public iGUIContainer container6;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUISmart_Consumable7 consumable71;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUILabel label5;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUISmartPrefab_Quest getInstance()
	{
		return instance;
	}
	/// <summary>
	/// The body is empty, so calling it has no effect.
	/// </summary>
	public void button2_Click(iGUIButton caller)
	{
	}
}
