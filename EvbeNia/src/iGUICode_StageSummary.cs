/*
 * Records its own component in a static field during Awake so other scripts can fetch the stage
 * summary's iGUI elements with getInstance. Before Awake runs, the accessor returns null.
 */
using UnityEngine;
using iGUI;

public class iGUICode_StageSummary : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_StageSummary instance;
	/// <summary>
	/// Hidden from the Inspector but still serialized with the scene.
	/// </summary>
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUIButtonMenu63 buttonMenu631;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUIButton button2;
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIButton button1;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIPanel panel1;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_StageSummary getInstance()
	{
		return instance;
	}
}
