/*
 * Holds eight containers, three labels, an image, a progress bar and an iGUIButtonMenuGold47 as
 * hidden references, and records the component in a static field during Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade22 : MonoBehaviour {

	[HideInInspector]
	public iGUIContainer container8;
	[HideInInspector]
	public iGUIContainer container7;
	[HideInInspector]
	public iGUIContainer container6;
	[HideInInspector]
	public iGUIButtonMenuGold47 buttonMenuGold471;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIProgressBar progressBar2;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUILabel label4;
	[HideInInspector]
	public iGUILabel label3;


	static iGUISmart_Upgrade22 instance;

	/// <summary>
	/// A later instance's Awake overwrites this, so getInstance reports the newest one; before any
	/// Awake it returns null.
	/// </summary>
	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade22 getInstance(){
		return instance;
	}
}
