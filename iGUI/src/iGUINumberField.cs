using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A number input. A click gives it the keyboard; typing edits value and a return raises
	/// enterKeyCallback.
	/// </summary>
	public class iGUINumberField : iGUIElement {
		public float value;
		public iGUIEventCallback focusCallback;
		public iGUIEventCallback blurCallback;
		public iGUIEventCallback enterKeyCallback;
		public iGUIEventCallback valueChangeCallback;

		/// <summary>
		/// The typed text. It is kept while it reads as value or as no number, so "1." can go on to
		/// "1.5" and an emptied field can be typed into.
		/// </summary>
		string typed;

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, new GUIContent(value.ToString()), "textfield");
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void focus(bool gained) {
			raise(gained ? focusCallback : blurCallback);
		}

		internal override void type(string input) {
			float number;
			if (typed == null || (float.TryParse(typed, out number) && number != value)) {
				typed = value.ToString();
			}
			bool enter = edit(ref typed, input, false);
			if (float.TryParse(typed, out number) && number != value) {
				value = number;
				raise(valueChangeCallback);
			}
			if (enter) {
				raise(enterKeyCallback);
			}
		}
	}
}
