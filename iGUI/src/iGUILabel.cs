using UnityEngine;

namespace iGUI {
	/// <summary>
	/// Text in style, inside rect less the margin.
	/// </summary>
	public class iGUILabel : iGUIElement {
		public GUIStyle style;

		public override void onCreate() {
			base.onCreate();
			style = new GUIStyle();
		}

		internal override void draw() {
			beforeDraw();
			GUI.Label(rect, label, style);
			base.draw();
		}
	}
}
