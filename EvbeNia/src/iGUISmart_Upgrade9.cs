/*
 * Hidden public references to an upgrade panel's containers, image, progress bar, button and
 * labels, with static access to the component once it has woken.
 */
using UnityEngine;

public class iGUISmart_Upgrade9 : MonoBehaviour {
	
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
	private static iGUISmart_Upgrade9 instance;
	/// <summary>
	/// The static is overwritten on each Awake, so only the most recently woken instance is
	/// returned, and null is returned if none has woken yet.
	/// </summary>
	void Awake()         { instance = this; }
	public static iGUISmart_Upgrade9 getInstance() { return instance; }
}
