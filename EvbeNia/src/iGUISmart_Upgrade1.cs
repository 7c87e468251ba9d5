/*
 * Holds iGUI references for a button, a progress bar, two labels, containers and an image; Awake
 * stores the component in a static field that getInstance reads.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade1 : MonoBehaviour {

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


	static iGUISmart_Upgrade1 instance;

	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade1 getInstance(){
		return instance;
	}
}
