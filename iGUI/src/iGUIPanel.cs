using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A container drawn as a box in style; GUIStyle.none leaves only the items.
	/// </summary>
	public class iGUIPanel : iGUIContainer {
		public GUIStyle style;

		public override void onCreate() {
			base.onCreate();
			style = new GUIStyle();
		}

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, style);
			base.draw();
		}
	}
}
