/*
 * Holds a menu store item plus images, containers and labels of an iGUI element, and exposes the
 * latest awakened component through a static accessor.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_PowerUp : MonoBehaviour {
	#region Generated Code
	[HideInInspector]
	public iGUIMenuStoreItem menuStoreItem1;
	[HideInInspector]
	public iGUIImage image3;
	[HideInInspector]
	public iGUIContainer container13;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container11;
	[HideInInspector]
	public iGUILabel label6;
	[HideInInspector]
	public iGUILabel label4;
	#endregion
	
	
	/// <summary>
	/// Null until some instance's Awake runs.
	/// </summary>
	private static iGUISmart_PowerUp instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_PowerUp getInstance() {
		return instance;
	}
	
}
