/*
 * Stores hidden references to five containers, an image, a progress bar and two labels, and
 * exposes the most recently awakened component through getInstance, which returns null before any
 * Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade25 : MonoBehaviour {

	[HideInInspector]
	public iGUIContainer container8;
	[HideInInspector]
	public iGUIContainer container5;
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


	static iGUISmart_Upgrade25 instance;

	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade25 getInstance(){
		return instance;
	}
}
