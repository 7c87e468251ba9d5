/*
 * Has no element references and only records the last awakened component in a static field for
 * getInstance.
 */
using UnityEngine;
using iGUI;

public class iGUISmart_Quest5 : MonoBehaviour {
	#region Generated Code
	#endregion
	
	
	private static iGUISmart_Quest5 instance;
	
	// Use this for initialization
	void Awake () {
		instance = this;
	}
	
	public static iGUISmart_Quest5 getInstance() {
		return instance;
	}
	
	public void button2_Click(iGUIButton caller) {
		
	}
}
