/*
 * Holds a friend prefab's iGUI elements and records itself in a static field on Awake. With
 * several copies of the prefab active, getInstance returns just the last one to wake, and null
 * before any has woken.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_Friend : MonoBehaviour
{
	// Instance of the class:
	private static iGUISmartPrefab_Friend instance;
	[HideInInspector] public iGUILabel label3;
	[HideInInspector] public iGUIContainer container7;
	[HideInInspector] public iGUIContainer container6;
	[HideInInspector] public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIContainer container1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUISmartPrefab_Friend getInstance()
	{
		return instance;
	}
	/// <summary>
	/// Empty body; calling it does nothing.
	/// </summary>
	public void button2_Click(iGUIButton caller)
	{
	}
}
