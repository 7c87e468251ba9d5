using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A simple GUI box. Use images to make it decorating.
	/// </summary>
	public class iGUIBox : iGUIElement {
		public Texture2D image;
		public GUIStyle style;
		public iGUIBox() :
			base() {

		}

		public override void onCreate() {
			base.onCreate();
			// The style only exists once onCreate has run, so refreshStyle and draw must not be
			// called before it.
			style = new GUIStyle();
		}

		public override void refreshStyle() {
			style.normal.background = image;
		}

		internal override void draw() {
			beforeDraw();
			GUI.Box(rect, label, style);
			base.draw();
		}


	}
}
