/*
 * Stores Inspector-hidden iGUI references, including an iGUIButtonMenuGold47 and a progress bar
 * but no plain button, and exposes the component via a static accessor filled in Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade13 : MonoBehaviour {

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


	static iGUISmart_Upgrade13 instance;

	/// <summary>
	/// Overwrites any earlier instance, so only the latest awakened one is reachable.
	/// </summary>
	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade13 getInstance(){
		return instance;
	}
}
