/*
 * Holds hidden iGUI references for containers, an image, a progress bar, a button and two labels,
 * and exposes the component statically once Awake has run.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Upgrade : MonoBehaviour {

	[HideInInspector]
	public iGUIContainer container3;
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


	static iGUISmart_Upgrade instance;

	void Awake () {			
		instance = this;
	}

	/// <summary>
	/// Returns null until Awake has run on some instance.
	/// </summary>
	public static iGUISmart_Upgrade getInstance(){
		return instance;
	}
}
