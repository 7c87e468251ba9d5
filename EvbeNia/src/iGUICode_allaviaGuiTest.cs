/*
 * Publishes its iGUI elements to other scripts through a static reference that Awake sets and
 * getInstance returns, which is null before Awake. The handler buttonMenuHelp561_Click has an
 * empty body.
 */
using UnityEngine;
using iGUI;

public class iGUICode_allaviaGuiTest : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_allaviaGuiTest instance;
	[HideInInspector] public iGUIPanelDialog panelDialog1;
	[HideInInspector] public iGUIScrollView scrollView1;
	[HideInInspector] public iGUIButtonMenuHelp56 buttonMenuHelp561;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_allaviaGuiTest getInstance()
	{
		return instance;
	}
	public void buttonMenuHelp561_Click(iGUIButtonMenuHelp56 caller)
	{
	}
}
