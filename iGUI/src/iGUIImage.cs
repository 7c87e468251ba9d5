using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A texture tinted by backgroundColor. It takes clicks, so an image can serve as a button.
	/// </summary>
	public class iGUIImage : iGUIElement {
		public Texture image;
		public iGUIEventCallback clickCallback;
		public iGUIEventCallback doubleClickCallback;

		internal override void draw() {
			beforeDraw();
			if (image != null) {
				Color c = GUI.color;
				GUI.color = c * backgroundColor;
				GUI.DrawTexture(rect, image);
				GUI.color = c;
			}
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void click(Vector2 point, bool twice) {
			raise(clickCallback);
			if (twice) {
				raise(doubleClickCallback);
			}
		}
	}
}
