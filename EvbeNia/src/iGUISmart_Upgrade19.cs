/*
 * Keeps hidden references to eight containers, three labels, an image, a progress bar and an
 * iGUIButtonMenuGold47, and exposes the component through a static field written in Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade19 : MonoBehaviour {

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


	static iGUISmart_Upgrade19 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Gives null before any instance's Awake and the last-awakened instance after.
	/// </summary>
	public static iGUISmart_Upgrade19 getInstance(){
		return instance;
	}
}
