using UnityEngine;

namespace iGUI {
	/// <summary>
	/// An on/off switch showing label. A click flips it and raises valueChangeCallback.
	/// </summary>
	public class iGUISwitch : iGUIElement {
		public iGUIEventCallback valueChangeCallback;

		bool on;

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, on ? "button" : "box");
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void click(Vector2 point, bool twice) {
			on = !on;
			raise(valueChangeCallback);
		}
	}
}
