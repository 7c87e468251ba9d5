/*
 * Collects the iGUI elements of a store screen, among them four fields typed
 * iGUISmartPrefab_Upgrade, and publishes the component through a static reference. Awake assigns
 * the reference and getInstance returns it, so a script calling getInstance before Awake gets
 * null. If several copies are active, the last one to wake is returned. None of the element fields
 * is set in this class; they keep the values Unity deserialized from the scene.
 */
using UnityEngine;
using iGUI;

public class iGUICode_StoreScreen : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_StoreScreen instance;
	/// <summary>
	/// HideInInspector keeps these public fields out of the Inspector while Unity still serializes
	/// them, so renaming one drops its saved scene reference unless it is wired up again.
	/// </summary>
	[HideInInspector] public iGUISmartPrefab_Offer iGUISmartPrefab_Offer1;
	[HideInInspector] public iGUISmart_TitleBar titleBar1;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUISmartPrefab_Upgrade iGUISmartPrefab_Upgrade4;
	[HideInInspector] public iGUISmartPrefab_Upgrade iGUISmartPrefab_Upgrade3;
	[HideInInspector] public iGUISmartPrefab_Upgrade iGUISmartPrefab_Upgrade2;
	[HideInInspector] public iGUISmartPrefab_Upgrade iGUISmartPrefab_Upgrade1;
	[HideInInspector] public iGUISmart_Upgrade25 upgrade251;
	[HideInInspector] public iGUISmart_Upgrade24 upgrade241;
	[HideInInspector] public iGUISmart_Upgrade23 upgrade231;
	[HideInInspector] public iGUISmart_Upgrade upgrade1;
	[HideInInspector] public iGUISmart_Quest quest1;
	[HideInInspector] public iGUISmart_Offer offer1;
	[HideInInspector] public iGUISmart_iGUIPopup iGUIPopup1;
	[HideInInspector] public iGUISmart_Consumable9 consumable91;
	[HideInInspector] public iGUIButtonMenuHelp56 buttonMenuHelp561;
	[HideInInspector] public iGUISmart_Consumable consumable1;
	[HideInInspector] public iGUIButtonMenu63 buttonMenu631;
	[HideInInspector] public iGUICheckboxGroup checkboxGroup1;
	[HideInInspector] public iGUIPanelMenuDialog panelMenuDialog1;
	[HideInInspector] public iGUIPanelMenuMainChromeBottom panelMenuMainChromeBottom1;
	[HideInInspector] public iGUISmart_TitleBar2 titleBar21;
	[HideInInspector] public iGUILabel label6;
	[HideInInspector] public iGUILabel label5;
	[HideInInspector] public iGUIPanelMenuMainChromeTop panelMenuMainChromeTop1;
	[HideInInspector] public iGUIListBox listBox2;
	[HideInInspector] public iGUILoadingIndicator loadingIndicator1;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUIListBox listBox1;
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIButton button1;
	[HideInInspector] public iGUIProgressBar progressBar1;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	/// <summary>
	/// Returns the static reference unchecked, which may be null.
	/// </summary>
	public static iGUICode_StoreScreen getInstance()
	{
		return instance;
	}
	/// <summary>
	/// The body is empty, so calling it changes no state.
	/// </summary>
	public void checkboxGroup1_ValueChange(iGUICheckboxGroup caller)
	{
	}
}
