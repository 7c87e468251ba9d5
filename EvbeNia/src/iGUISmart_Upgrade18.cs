/*
 * Holds hidden references to nine containers, three labels, an image, a progress bar and an
 * iGUIButtonMenuGold47, and records itself in a static field during Awake for retrieval through
 * getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade18 : MonoBehaviour {

	/// <summary>
	/// HideInInspector keeps these serialized while leaving them out of the Inspector.
	/// </summary>
	[HideInInspector]
	public iGUIContainer container9;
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


	static iGUISmart_Upgrade18 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// With several instances, the last one awakened is returned.
	/// </summary>
	public static iGUISmart_Upgrade18 getInstance(){
		return instance;
	}
}
