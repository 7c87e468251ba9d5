/*
 * Exposes a reward screen's iGUI elements through a static reference that Awake sets and
 * getInstance returns; it is null until Awake runs and is replaced by each later Awake.
 */
using UnityEngine;
using iGUI;

public class iGUICode_RewardScreen : MonoBehaviour
{
	// Instance of the class:
	private static iGUICode_RewardScreen instance;
	[HideInInspector] public iGUIButton button1;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIContainer container1;
	[HideInInspector] public iGUIProgressBar progressBar1;
	[HideInInspector] public iGUIRoot root1;

	void Awake() 
	{
		instance = this;
	}
	
	public static iGUICode_RewardScreen getInstance()
	{
		return instance;
	}
}
