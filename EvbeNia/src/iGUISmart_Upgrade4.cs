/*
 * Holds hidden public references to an upgrade panel's iGUI containers, image, progress bar,
 * button and two labels, plus a static accessor.
 */
using UnityEngine;

public class iGUISmart_Upgrade4 : MonoBehaviour {
	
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
	private static iGUISmart_Upgrade4 instance;
	/// <summary>
	/// The last instance whose Awake ran is the one getInstance returns, and it returns null before
	/// any has run.
	/// </summary>
	void Awake()         { instance = this; }
	public static iGUISmart_Upgrade4 getInstance() { return instance; }
}
