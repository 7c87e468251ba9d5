/*
 * Holds hidden references to the progress bar, labels, buttons, containers and image of one iGUI
 * element and publishes the most recently awakened component through a static accessor.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Consumable : MonoBehaviour {
	#region Generated Code
	/// <summary>
	/// Hidden from the Inspector but still serialized because they are public, so references set in
	/// the scene persist.
	/// </summary>
	[HideInInspector]
	public iGUIProgressBar progressBar1;
	[HideInInspector]
	public iGUILabel label4;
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
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUILabel label3;
	#endregion
	
	
	/// <summary>
	/// Set only in Awake; stays null until a component has awoken, and each later Awake overwrites
	/// it.
	/// </summary>
	private static iGUISmart_Consumable instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Consumable getInstance() {
		return instance;
	}
	
}
