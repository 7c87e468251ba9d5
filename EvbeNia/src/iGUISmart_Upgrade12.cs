/*
 * Holds hidden references to containers, labels, an image, a progress bar, a plain button and an
 * iGUIButtonMenuGold47, with a static self-reference set in Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade12 : MonoBehaviour {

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
	public iGUIButton button1;
	[HideInInspector]
	public iGUILabel label4;
	[HideInInspector]
	public iGUILabel label3;


	static iGUISmart_Upgrade12 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Returns the instance whose Awake ran most recently, or null if none has run yet.
	/// </summary>
	public static iGUISmart_Upgrade12 getInstance(){
		return instance;
	}
}
