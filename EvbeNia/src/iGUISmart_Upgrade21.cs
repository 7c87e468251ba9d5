/*
 * Keeps Inspector-hidden references to eight containers, three labels, an image, a progress bar
 * and an iGUIButtonMenuGold47, and makes the component reachable via getInstance once Awake has
 * run.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade21 : MonoBehaviour {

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


	static iGUISmart_Upgrade21 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Before that Awake the static field is still null, which is what this returns.
	/// </summary>
	public static iGUISmart_Upgrade21 getInstance(){
		return instance;
	}
}
