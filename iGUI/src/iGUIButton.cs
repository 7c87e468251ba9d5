using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A button showing label. Clicks come from the root's mouse handling, so drawing only paints it.
	/// </summary>
	public class iGUIButton : iGUIElement {
		public iGUIEventCallback clickCallback;
		public iGUIEventCallback clickDownCallback;
		public iGUIEventCallback clickUpCallback;
		public iGUIEventCallback doubleClickCallback;

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, "button");
			base.draw();
		}

		internal override bool press(Vector2 point) {
			raise(clickDownCallback);
			return true;
		}

		internal override void release() {
			raise(clickUpCallback);
		}

		internal override void click(Vector2 point, bool twice) {
			raise(clickCallback);
			if (twice) {
				raise(doubleClickCallback);
			}
		}
	}
}
