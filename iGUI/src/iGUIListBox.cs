using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A container that stacks its enabled items top down by order, each right below the one before.
	/// </summary>
	public class iGUIListBox : iGUIContainer {
		internal override Vector2 placeItem(iGUIElement item, float w, float h) {
			Vector2 pos = base.placeItem(item, w, h);
			iGUIElement before = previous(item);
			pos.y = before != null ? before.rect.y + before.rect.height : rect.y;
			return pos;
		}
	}
}
