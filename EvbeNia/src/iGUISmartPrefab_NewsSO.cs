/*
 * Publishes this component through a static reference set in Awake and read by getInstance, which
 * is null until then. Only the three ctn_ fields show in the Inspector, and Start does nothing.
 */
using UnityEngine;
using iGUI;

public class iGUISmartPrefab_NewsSO : MonoBehaviour
{
	public iGUIContainer ctn_TitleScreen;
	public iGUIContainer ctn_PlayMenu;
	public iGUIContainer ctn_MainMenu;

	// Instance of the class:
	private static iGUISmartPrefab_NewsSO instance;
	[HideInInspector] public iGUIButtonMenuBlue54 buttonMenuBlue541;
	[HideInInspector] public iGUILabel label4;
	[HideInInspector] public iGUIImage image1;

	void Awake() 
	{
		instance = this;
	}
	
	void Start()
	{
	}
	
	public static iGUISmartPrefab_NewsSO getInstance()
	{
		return instance;
	}
}
