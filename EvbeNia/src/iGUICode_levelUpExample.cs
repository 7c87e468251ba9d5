/*
 * Exposes a level-up example's iGUI elements through a static reference set in Awake. getInstance
 * returns it, or null if no copy has woken yet, and the most recent Awake wins.
 */
using UnityEngine;
using iGUI;

public class iGUICode_levelUpExample : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_levelUpExample instance;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIButtonMenuGreen64 buttonMenuGreen641;
	[HideInInspector] public iGUIButtonMenu63 buttonMenu631;
	[HideInInspector] public iGUIPanelDialog panelDialog1;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_levelUpExample getInstance()
	{
		return instance;
	}
}
