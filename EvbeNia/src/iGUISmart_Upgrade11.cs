/*
 * Holds hidden iGUI references to containers, labels, an image, a progress bar and one button, and
 * registers itself statically in Awake for getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade11 : MonoBehaviour {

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


	static iGUISmart_Upgrade11 instance;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Yields null if called before any instance's Awake, for example from another script's Awake
	/// that runs first.
	/// </summary>
	public static iGUISmart_Upgrade11 getInstance(){
		return instance;
	}
}
