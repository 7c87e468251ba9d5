/*
 * Keeps Inspector-hidden references to three containers, an image, a progress bar and two labels;
 * getInstance returns the component stored by the last Awake, or null before one.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade24 : MonoBehaviour {

	[HideInInspector]
	public iGUIContainer container3;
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


	static iGUISmart_Upgrade24 instance;

	void Awake () {			
		instance = this;
	}

	public static iGUISmart_Upgrade24 getInstance(){
		return instance;
	}
}
