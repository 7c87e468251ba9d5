using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A bar filled to value / max, clamped to 0..1. max stays 100 for percentages.
	/// </summary>
	public class iGUIProgressBar : iGUIElement {
		public float value;
		public float max = 100f;

		static readonly GUIContent empty = new GUIContent("");

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, empty, "box");
			GUI.Box(new Rect(rect.x, rect.y, rect.width * Mathf.Clamp01(value / max), rect.height), label, "button");
			base.draw();
		}
	}
}
