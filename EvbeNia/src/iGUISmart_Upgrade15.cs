/*
 * Holds hidden references to seven containers, three labels, an image, a progress bar and an
 * iGUIButtonMenuGold47, and stores itself in a static field during Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade15 : MonoBehaviour {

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


	static iGUISmart_Upgrade15 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Returns the last instance to run Awake; with none yet awake the result is null.
	/// </summary>
	public static iGUISmart_Upgrade15 getInstance(){
		return instance;
	}
}
