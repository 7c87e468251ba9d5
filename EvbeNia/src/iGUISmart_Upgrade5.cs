/*
 * Keeps references to an upgrade panel's iGUI widgets: five containers, an image, a progress bar,
 * a button and three labels, all public but hidden from the inspector. Other code reaches the
 * component through the static getInstance.
 */
using UnityEngine;

public class iGUISmart_Upgrade5 : MonoBehaviour {
	
	[HideInInspector]
	public iGUI.iGUILabel label1;
	[HideInInspector]
	public iGUI.iGUIContainer container3;
	[HideInInspector]
	public iGUI.iGUIContainer container1;
	[HideInInspector]
	public iGUI.iGUIContainer container5;
	[HideInInspector]
	public iGUI.iGUIContainer container4;
	[HideInInspector]
	public iGUI.iGUIImage image2;
	[HideInInspector]
	public iGUI.iGUIProgressBar progressBar2;
	[HideInInspector]
	public iGUI.iGUIContainer container2;
	[HideInInspector]
	public iGUI.iGUIButton button1;
	[HideInInspector]
	public iGUI.iGUILabel label4;
	[HideInInspector]
	public iGUI.iGUILabel label3;
	private static iGUISmart_Upgrade5 instance;
	/// <summary>
	/// Awake stores this component in the shared static, so if several exist the last one to wake
	/// replaces the others, and getInstance returns null before any Awake has run.
	/// </summary>
	void Awake()         { instance = this; }
	public static iGUISmart_Upgrade5 getInstance() { return instance; }
}
