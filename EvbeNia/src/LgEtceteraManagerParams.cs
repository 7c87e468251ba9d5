using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class LgEtceteraManagerParams
{
	public string 	ReviewPrompt_RatingPromptTitle = "Rate this App!";
	public string	ReviewPrompt_RatingPromptText = "If you are enjoying this App, please rate it!";
	public string	ReviewPrompt_Package = string.Empty;		// You can set this to the package name of the application to go straight to the page for rating on android
	public int 		ReviewPrompt_LaunchCount = 4;
	public int 		ReviewPrompt_HoursBetweenPrompts = 1;
	public int 		ReviewPrompt_HoursUntilFirstPrompt = 1;
}
