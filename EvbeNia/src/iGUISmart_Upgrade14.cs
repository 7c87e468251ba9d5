/*
 * Keeps hidden references to six containers, three labels, an image, a progress bar and an
 * iGUIButtonMenuGold47; Awake publishes the component for getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade14 : MonoBehaviour {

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


	static iGUISmart_Upgrade14 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Callers that run before any instance's Awake receive null, since the static field starts
	/// unset.
	/// </summary>
	public static iGUISmart_Upgrade14 getInstance(){
		return instance;
	}
}
