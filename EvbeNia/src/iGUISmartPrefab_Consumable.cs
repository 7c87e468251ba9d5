/*
 * Exposes a consumable prefab's iGUI elements through a static reference set in Awake. Because the
 * field is static, every instance of the prefab shares it, so getInstance returns only the one
 * that woke last.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_Consumable : MonoBehaviour
{
	// Instance of the class:
	private static iGUISmartPrefab_Consumable instance;
	[HideInInspector] public iGUIButton button3;
	[HideInInspector] public iGUIButton button2;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIButton button1;
	[HideInInspector] public iGUILabel label3;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUISmartPrefab_Consumable getInstance()
	{
		return instance;
	}
}
