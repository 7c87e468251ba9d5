/*
 * Describes one serializable scale rule that matches only when both its device filter and its
 * resolution filter fit the running player. isValid checks the device first and skips the screen
 * check when the device fails. The resolution check compares Screen width, height or dpi against
 * the min..max range.
 */
using UnityEngine;

namespace iGUI{
	[System.Serializable]
	public class ScreenScaleCondition {
		
		public string name = "New Scale Rule";
		public iGUIDevice device;
		public iGUIResolutionCondition resolutionCondition;
		public float min;
		public float max;
		public float dpiScale = 1f;
		
		public ScreenScaleCondition(){
		}
		
		public bool isValid(){
			return isDeviceValid() && isResolutionValid();
		}
		
		private bool isDeviceValid(){
			switch(device){
			case iGUIDevice.iOS:
				return Application.platform == RuntimePlatform.IPhonePlayer;
			case iGUIDevice.AllMobile:
				return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
			case iGUIDevice.AllStandalone:
				return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
			case iGUIDevice.Android:
				return Application.platform == RuntimePlatform.Android;
			case iGUIDevice.Any:
				return true;
			case iGUIDevice.Editor:
				return Application.isEditor;
			case iGUIDevice.Mac:
				return Application.platform == RuntimePlatform.OSXPlayer;
			case iGUIDevice.PC:
				return Application.platform == RuntimePlatform.WindowsPlayer;
			case iGUIDevice.Web:
				return Application.isWebPlayer;
			}
			// Any iGUIDevice value not handled above counts as a match.
			return true;
		}
		
		private bool isResolutionValid(){
			switch(resolutionCondition){
			case iGUIResolutionCondition.Width:
				// Both bounds are inclusive: with min 320 and max 480, widths of 320 and 480 both
				// pass.
				return Screen.width >= min && Screen.width <= max;
			case iGUIResolutionCondition.Height:
				return Screen.height >= min && Screen.height <= max;
			case iGUIResolutionCondition.Dpi:
				return Screen.dpi >= min && Screen.dpi <= max;
			}
			// A resolution condition not listed above places no limit on the screen.
			return true;
		}
	}
}
