using UnityEngine;
using System.Collections.Generic;

namespace iGUI {
	/// <summary>
	/// Something done to the targets, all at once, when act is called.
	/// </summary>
	public class iGUIAction : MonoBehaviour {
		public List<iGUIElement> targets = new List<iGUIElement>();

		public virtual void act(iGUIElement caller) {

		}
	}
}
