/*
 * Exposes an upgrade prefab's iGUI elements through a static reference set in Awake.
 * iGUICode_StoreScreen holds four fields of this type, but because the reference is static,
 * getInstance returns only the copy that woke last.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_Upgrade : MonoBehaviour
{
	// Instance of the class:
	private static iGUISmartPrefab_Upgrade instance;
	[HideInInspector] public iGUIContainer container9;
	[HideInInspector] public iGUIPanelMenuDialog panelMenuDialog1;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIProgressBar progressBar2;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIButton button1;
	[HideInInspector] public iGUILabel label4;
	[HideInInspector] public iGUILabel label3;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUISmartPrefab_Upgrade getInstance()
	{
		return instance;
	}
}
