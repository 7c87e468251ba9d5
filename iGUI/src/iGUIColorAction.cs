using UnityEngine;

namespace iGUI {
	public class iGUIColorAction : iGUIAction {
		/// <summary>
		/// The color to set on the targets.
		/// </summary>
		public Color color;
		public iGUIColorAction() : base() {

		}

		/// <summary>
		/// One colour goes to both background and label, so they always end up matching.
		/// </summary>
		public override void act(iGUIElement caller) {
			foreach (iGUIElement e in targets) {
				e.backgroundColor = this.color;
				e.labelColor = this.color;
			}
		}
	}
}
