/*
 * Holds a popup's hidden button, two containers and label, and three ctn_ containers shown in the
 * inspector, with static access once Awake has run.
 */
using UnityEngine;

public class iGUISmart_iGUIPopup4 : MonoBehaviour {
	
	[HideInInspector]
	public iGUIButtonMenuBlue54 buttonMenuBlue543;
	[HideInInspector]
	public iGUI.iGUIContainer container17;
	[HideInInspector]
	public iGUI.iGUILabel label5;
	[HideInInspector]
	public iGUI.iGUIContainer container16;
	/// <summary>
	/// These containers have no HideInInspector, so they can be assigned in the inspector.
	/// </summary>
	public iGUI.iGUIContainer ctn_TitleScreen;
	public iGUI.iGUIContainer ctn_PlayMenu;
	public iGUI.iGUIContainer ctn_MainMenu;
	private static iGUISmart_iGUIPopup4 instance;
	/// <summary>
	/// Later instances replace earlier ones in the static, which is null until the first Awake.
	/// </summary>
	void Awake()         { instance = this; }
	// Use this for initialization
	void Start () {
	}
	
	
	public static iGUISmart_iGUIPopup4 getInstance() { return instance; }
}
