using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A multi-line text input. A click gives it the keyboard; typing edits value, a return starts a
	/// new line.
	/// </summary>
	public class iGUITextarea : iGUIElement {
		public string value = "";
		public iGUIEventCallback focusCallback;
		public iGUIEventCallback blurCallback;
		public iGUIEventCallback valueChangeCallback;

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, new GUIContent(value), "textarea");
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void focus(bool gained) {
			raise(gained ? focusCallback : blurCallback);
		}

		internal override void type(string input) {
			string old = value;
			edit(ref value, input, true);
			if (value != old) {
				raise(valueChangeCallback);
			}
		}
	}
}
