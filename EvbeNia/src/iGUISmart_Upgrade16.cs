/*
 * Stores Inspector-hidden references to seven containers, three labels, an image, a progress bar
 * and an iGUIButtonMenuGold47, reachable through a static accessor that Awake fills.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade16 : MonoBehaviour {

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


	static iGUISmart_Upgrade16 instance;

	/// <summary>
	/// Assigning here means a second instance replaces the first as the one getInstance reports.
	/// </summary>
	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade16 getInstance(){
		return instance;
	}
}
