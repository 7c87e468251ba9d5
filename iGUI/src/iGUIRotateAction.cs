using UnityEngine;

namespace iGUI {
	/// <summary>
	/// Sets the rotation of the targeted elements.
	/// </summary>
	public class iGUIRotateAction : iGUIAction {
		public float rotation;
		/// <summary>
		/// Replaces each target's rotation outright rather than adding to it.
		/// </summary>
		public iGUIRotateAction() : base() {

		}

		public override void act(iGUIElement caller) {
			foreach (iGUIElement e in targets) {
				e.rotation = this.rotation;
			}
		}
	}
}
