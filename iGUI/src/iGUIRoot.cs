using UnityEngine;
using System.Collections.Generic;

namespace iGUI {
	/// <summary>
	/// The top of an element tree. Each frame it advances the tweens and turns the mouse into the
	/// elements' events; each GUI pass it draws the enabled elements, scaled by dpiScale.
	/// </summary>
	public class iGUIRoot : iGUIContainer {
		/// <summary>
		/// The screen size in GUI units (pixels divided by dpiScale), as the last root updated found it.
		/// </summary>
		public static float screenWidth, screenHeight;
		static float allRootDpiScale = 1f;

		public List<ScreenScaleCondition> screenScaleConditions = new List<ScreenScaleCondition>();

		bool wasDown;
		iGUIElement pressed, focused, lastClicked;
		float lastClickTime;

		/// <summary>
		/// The scale of every root, including roots enabled later, where no rule of their own applies.
		/// </summary>
		public static void setAllRootDpiScale(float scale) {
			allRootDpiScale = scale;
		}

		/// <summary>
		/// Screen pixels per GUI unit: the dpiScale of the first valid rule in screenScaleConditions, else
		/// the one given to setAllRootDpiScale (1 until then).
		/// </summary>
		public float dpiScale {
			get {
				foreach (ScreenScaleCondition rule in screenScaleConditions) {
					if (rule.isValid()) {
						return rule.dpiScale;
					}
				}
				return allRootDpiScale;
			}
		}

		void Update() {
			float s = dpiScale;
			screenWidth = Screen.width / s;
			screenHeight = Screen.height / s;
			if (rect.width != screenWidth || rect.height != screenHeight) {
				refreshRect();
			}

			Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			Vector2 point = new Vector2(mouse.x / s, mouse.y / s);
			update(Time.deltaTime, mouse, true);
			bool down = Input.GetMouseButton(0);
			if (down && !wasDown) {
				pressed = pressAt(this, point);
				if (pressed != focused) {
					if (focused != null) {
						focused.focus(false);
					}
					focused = pressed;
					if (focused != null) {
						focused.focus(true);
					}
				}
			} else if (!down && wasDown && pressed != null) {
				iGUIElement e = pressed;
				pressed = null;
				e.release();
				if (e.enabled && e.getAbsoluteRect().Contains(mouse)) {
					bool twice = e == lastClicked && Time.time - lastClickTime <= 0.3f;
					lastClicked = twice ? null : e;
					lastClickTime = Time.time;
					e.click(point, twice);
				}
			}
			wasDown = down;
			if (focused != null && Input.inputString.Length > 0) {
				focused.type(Input.inputString);
			}
		}

		/// <summary>
		/// The element that takes a press at point: items before their container, the last drawn first.
		/// </summary>
		iGUIElement pressAt(iGUIElement e, Vector2 point) {
			List<iGUIElement> list = e.items;
			for (int i = list.Count - 1; i >= 0; i--) {
				if (e.shows(list[i])) {
					iGUIElement hit = pressAt(list[i], point);
					if (hit != null) {
						return hit;
					}
				}
			}
			return e.rect.Contains(point) && e.press(point) ? e : null;
		}

		void OnGUI() {
			draw();
		}

		internal override void draw() {
			float s = dpiScale;
			GUIUtility.ScaleAroundPivot(new Vector2(s, s), Vector2.zero);
			base.draw();
			GUIUtility.ScaleAroundPivot(new Vector2(1 / s, 1 / s), Vector2.zero);
		}
	}
}
