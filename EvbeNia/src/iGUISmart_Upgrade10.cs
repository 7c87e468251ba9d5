/*
 * Keeps Inspector-hidden references to three buttons, labels, containers, an image and a progress
 * bar, and publishes the component through a static field set in Awake.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade10 : MonoBehaviour {

	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUIButton button2;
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


	static iGUISmart_Upgrade10 instance;

	/// <summary>
	/// Each Awake overwrites the static field, so with several instances getInstance returns the
	/// last one awakened.
	/// </summary>
	void Awake () {
		instance = this;
	}

	public static iGUISmart_Upgrade10 getInstance(){
		return instance;
	}
}
