using UnityEngine;
using System.Collections.Generic;

namespace iGUI {
	/// <summary>
	/// A container that shows one item, the panel at index activePanel, below a row of tabs titled by
	/// the panels' labels.
	/// </summary>
	public class iGUITabPanel : iGUIContainer {
		const float tabHeight = 30f;

		public int activePanel;
		public iGUIEventCallback tabChangeCallback;

		internal override bool shows(iGUIElement item) {
			return base.shows(item) && items.IndexOf(item) == activePanel;
		}

		internal override void draw() {
			beforeDraw();
			List<iGUIElement> panels = items;
			float w = rect.width / panels.Count;
			for (int i = 0; i < panels.Count; i++) {
				GUI.Box(new Rect(rect.x + w * i, rect.y, w, tabHeight), panels[i].label, i == activePanel ? "button" : "box");
			}
			base.draw();
		}

		internal override bool press(Vector2 point) {
			return point.y < rect.y + tabHeight;
		}

		/// <summary>
		/// A click on another tab shows its panel and raises tabChangeCallback. Setting activePanel in code
		/// raises nothing.
		/// </summary>
		internal override void click(Vector2 point, bool twice) {
			int tab = (int)((point.x - rect.x) / rect.width * items.Count);
			if (point.y < rect.y + tabHeight && tab != activePanel) {
				activePanel = tab;
				raise(tabChangeCallback);
			}
		}
	}
}
