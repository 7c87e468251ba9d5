/*
 * Copies one stored width, height, left and top onto each target's positionAndSize, then calls
 * refreshRect on that target, so every target ends with identical placement.
 */
using UnityEngine;

namespace iGUI {
	public class iGUIPositionAndSizeAction : iGUIAction {

		public float width;
		public float height;
		public float left;
		public float top;

		public iGUIPositionAndSizeAction() : base() {

		}

		public override void act(iGUIElement caller) {
			foreach (iGUIElement e in targets) {
				e.positionAndSize.width = this.width;
				e.positionAndSize.height = this.height;
				e.positionAndSize.x = this.left;
				e.positionAndSize.y = this.top;
				e.refreshRect();
			}
		}
	}
}
