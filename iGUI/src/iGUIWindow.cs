using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A container drawn as a window titled with its label.
	/// </summary>
	public class iGUIWindow : iGUIContainer {
		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, "window");
			base.draw();
		}
	}
}
