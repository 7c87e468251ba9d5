/*
 * Holds references to an upgrade panel's iGUI containers, image, progress bar, button and labels,
 * kept public but hidden from the inspector, and offers static access to the instance.
 */
using UnityEngine;

public class iGUISmart_Upgrade3 : MonoBehaviour {
	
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
	private static iGUISmart_Upgrade3 instance;
	/// <summary>
	/// Each Awake overwrites the static field, so the last instance to wake is the one returned,
	/// and null is returned before any Awake has run.
	/// </summary>
	void Awake()         { instance = this; }
	public static iGUISmart_Upgrade3 getInstance() { return instance; }
}
