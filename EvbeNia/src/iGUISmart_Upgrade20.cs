/*
 * Stores eight containers, three labels, an image, a progress bar and an iGUIButtonMenuGold47 as
 * Inspector-hidden references, and publishes itself through a static slot in Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade20 : MonoBehaviour {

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


	static iGUISmart_Upgrade20 instance;

	/// <summary>
	/// Every Awake replaces the stored reference, so only the latest instance is reachable.
	/// </summary>
	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Returns null if no instance has awakened yet.
	/// </summary>
	public static iGUISmart_Upgrade20 getInstance(){
		return instance;
	}
}
