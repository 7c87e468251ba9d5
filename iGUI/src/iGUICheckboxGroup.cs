using UnityEngine;
using System.Collections.Generic;

namespace iGUI {
	/// <summary>
	/// Options stacked under the label, one flag each in values. A click on an option changes the
	/// values and raises valueChangeCallback: a lone option toggles, one of several is selected alone,
	/// as tabs are. Code that writes values or calls selectOption raises nothing.
	/// </summary>
	public class iGUICheckboxGroup : iGUIElement {
		/// <summary>
		/// The live flags: writing them changes the boxes.
		/// </summary>
		public List<bool> values = new List<bool>();
		public iGUIEventCallback valueChangeCallback;

		List<GUIContent> options = new List<GUIContent>();

		/// <summary>
		/// The first checked option, or -1.
		/// </summary>
		public int selectedIndex {
			get { return values.IndexOf(true); }
		}

		public void addOption(GUIContent option) {
			options.Add(option);
			values.Add(false);
		}

		public void removeAll() {
			options.Clear();
			values.Clear();
		}

		/// <summary>
		/// Checks the option at index and clears the others.
		/// </summary>
		public void selectOption(int index) {
			for (int i = 0; i < values.Count; i++) {
				values[i] = i == index;
			}
		}

		internal override void draw() {
			beforeDraw();
			float h = rect.height / (options.Count + 1);
			GUI.Label(new Rect(rect.x, rect.y, rect.width, h), label, "label");
			for (int i = 0; i < options.Count; i++) {
				GUI.Box(new Rect(rect.x, rect.y + h * (i + 1), rect.width, h), options[i], values[i] ? "button" : "box");
			}
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void click(Vector2 point, bool twice) {
			int i = (int)((point.y - rect.y) / (rect.height / (options.Count + 1))) - 1;
			if (i < 0 || i >= values.Count || (values.Count > 1 && values[i])) {
				return;
			}
			if (values.Count == 1) {
				values[0] = !values[0];
			} else {
				selectOption(i);
			}
			raise(valueChangeCallback);
		}
	}
}
