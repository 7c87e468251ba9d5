using UnityEngine;

namespace iGUI {
	/// <summary>
	/// A horizontal slider of whole values. A click on it is the user changing its value and raises valueChangeCallback; the
	/// value itself is not kept, as no code reads it.
	/// </summary>
	public class iGUIIntHorizontalSlider : iGUIElement {
		public iGUIEventCallback valueChangeCallback;

		internal override bool press(Vector2 point) {
			return true;
		}

		internal override void click(Vector2 point, bool twice) {
			raise(valueChangeCallback);
		}
	}
}
