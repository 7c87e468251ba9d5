using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A one-line text input. A click gives it the keyboard; typing edits value and a return raises
	/// enterKeyCallback.
	/// </summary>
	public class iGUITextfield : iGUIElement {
		public string value = "";
		public iGUIEventCallback focusCallback;
		public iGUIEventCallback blurCallback;
		public iGUIEventCallback enterKeyCallback;
		public iGUIEventCallback valueChangeCallback;

		/// <summary>
		/// What the field shows of value.
		/// </summary>
		internal virtual string text {
			get { return value; }
		}

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, new GUIContent(text), "textfield");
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
			bool enter = edit(ref value, input, false);
			if (value != old) {
				raise(valueChangeCallback);
			}
			if (enter) {
				raise(enterKeyCallback);
			}
		}
	}
}
