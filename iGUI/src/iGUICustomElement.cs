using UnityEngine;

namespace iGUI {
	/// <summary>
	/// Base of the game's own elements: label drawn in style, and clickCallback raised on a click.
	/// </summary>
	public class iGUICustomElement : iGUIElement {
		public GUIStyle style;
		public iGUIEventCallback clickCallback;

		public override void onCreate() {
			base.onCreate();
			style = new GUIStyle();
		}

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, style);
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void click(Vector2 point, bool twice) {
			raise(clickCallback);
		}
	}
}
