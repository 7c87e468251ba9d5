/*
 * Holds hidden references to three containers, an image, a progress bar, a button and two labels;
 * Awake stores the component statically so getInstance can return it.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade2 : MonoBehaviour {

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


	static iGUISmart_Upgrade2 instance;

	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade2 getInstance(){
		return instance;
	}
}
