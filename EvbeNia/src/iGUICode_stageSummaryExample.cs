/*
 * Makes a stage summary example's iGUI elements reachable through getInstance, which returns the
 * static reference that Awake stores, or null before any Awake.
 */
using UnityEngine;
using iGUI;

public class iGUICode_stageSummaryExample : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_stageSummaryExample instance;
	/// <summary>
	/// Public but hidden in the Inspector; Unity still serializes them, and this class never
	/// assigns them.
	/// </summary>
	[HideInInspector] public iGUIContainer container7;
	[HideInInspector] public iGUIContainer container6;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUISmart_TitleBar titleBar1;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_stageSummaryExample getInstance()
	{
		return instance;
	}
}
