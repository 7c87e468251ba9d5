using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace iGUI {
	/// <summary>
	/// Base of every element. The object hierarchy is the element tree: the element on the parent object
	/// is the container, the elements on the child objects are the items.
	/// </summary>
	public class iGUIElement : MonoBehaviour {
		public GUIContent label = new GUIContent("");
		/// <summary>
		/// Where the element is, in GUI units of its root. Only refreshRect sets it.
		/// </summary>
		public Rect rect;
		/// <summary>
		/// A value up to 1 is a fraction of the container, a larger one is in GUI units. A relative x or y
		/// aligns: 0, 0.5 and 1 put the element at the start, middle and end of the container.
		/// </summary>
		public Rect positionAndSize = new Rect(0, 0, 1, 1);
		public object userData;
		public Color backgroundColor = Color.white;
		public Color labelColor = Color.white;
		/// <summary>
		/// Degrees around the centre of rect.
		/// </summary>
		public float rotation;
		/// <summary>
		/// Alpha from 0 to 1, for the element and its items.
		/// </summary>
		public float opacity = 1f;
		public Vector2 scale = new Vector2(1, 1);
		/// <summary>
		/// Items are drawn and laid out by ascending order.
		/// </summary>
		public int order;
		/// <summary>
		/// Left and right space taken off rect.
		/// </summary>
		public RectOffset margin = new RectOffset();
		public iGUIEventCallback mouseOverCallback;
		public iGUIEventCallback mouseOutCallback;

		bool hovered;
		bool drawing;
		Color savedColor, savedBackgroundColor, savedContentColor;
		Vector2 pivot;
		bool fading, scaling;
		float fadeFrom, fadeTarget, fadeTime, fadeElapsed;
		float scaleFrom, scaleTarget, scaleTime, scaleElapsed;

		/// <summary>
		/// The element on the parent object, or null at the top.
		/// </summary>
		public iGUIElement container {
			get { return transform.parent != null ? transform.parent.GetComponent<iGUIElement>() : null; }
		}

		/// <summary>
		/// The elements on the child objects, disabled ones included, lower order first. The list is a
		/// copy, so it may be changed while it is walked.
		/// </summary>
		public List<iGUIElement> items {
			get {
				List<iGUIElement> list = new List<iGUIElement>();
				for (int i = 0; i < transform.childCount; i++) {
					iGUIElement e = transform.GetChild(i).GetComponent<iGUIElement>();
					if (e != null) {
						list.Add(e);
					}
				}
				return list.OrderBy(e => e.order).ToList();
			}
		}

		/// <summary>
		/// The same direct children as items; callers recurse themselves.
		/// </summary>
		public List<iGUIElement> allItems {
			get { return items; }
		}

		public virtual void onCreate() {

		}

		public virtual void refreshStyle() {

		}

		/// <summary>
		/// Refreshes the style, then sets the opacity, colours, rotation and scale for what the element
		/// draws; draw undoes them after the items. The alpha multiplies the container's.
		/// </summary>
		protected void beforeDraw() {
			refreshStyle();
			savedColor = GUI.color;
			savedBackgroundColor = GUI.backgroundColor;
			savedContentColor = GUI.contentColor;
			GUI.color = new Color(savedColor.r, savedColor.g, savedColor.b, savedColor.a * opacity);
			GUI.backgroundColor = backgroundColor;
			GUI.contentColor = labelColor;
			pivot = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
			GUIUtility.RotateAroundPivot(rotation, pivot);
			GUIUtility.ScaleAroundPivot(scale, pivot);
			drawing = true;
		}

		/// <summary>
		/// Draws the shown items, then restores the GUI state. An element that draws nothing itself still
		/// passes its opacity and the rest on to its items.
		/// </summary>
		internal virtual void draw() {
			if (!drawing) {
				beforeDraw();
			}
			foreach (iGUIElement e in items) {
				if (shows(e)) {
					e.draw();
				}
			}
			GUIUtility.ScaleAroundPivot(new Vector2(1 / scale.x, 1 / scale.y), pivot);
			GUIUtility.RotateAroundPivot(-rotation, pivot);
			GUI.color = savedColor;
			GUI.backgroundColor = savedBackgroundColor;
			GUI.contentColor = savedContentColor;
			drawing = false;
		}

		/// <summary>
		/// Whether an item is drawn and can be hovered and clicked.
		/// </summary>
		internal virtual bool shows(iGUIElement item) {
			return item.enabled;
		}

		/// <summary>
		/// Recomputes rect from positionAndSize, the container's rect and layout and the margin, then the
		/// items' rects. The set* methods only store values; they show after this.
		/// </summary>
		public void refreshRect() {
			iGUIElement c = container;
			Rect area = c != null ? c.rect : new Rect(0, 0, iGUIRoot.screenWidth, iGUIRoot.screenHeight);
			float w = positionAndSize.width <= 1 ? positionAndSize.width * area.width : positionAndSize.width;
			float h = positionAndSize.height <= 1 ? positionAndSize.height * area.height : positionAndSize.height;
			Vector2 pos = c != null ? c.placeItem(this, w, h) : align(area, w, h);
			rect = new Rect(pos.x + margin.left, pos.y, w - margin.left - margin.right, h);
			foreach (iGUIElement e in items) {
				e.refreshRect();
			}
		}

		/// <summary>
		/// Where an item of size w x h goes; containers with a layout override it.
		/// </summary>
		internal virtual Vector2 placeItem(iGUIElement item, float w, float h) {
			return item.align(rect, w, h);
		}

		/// <summary>
		/// A relative x or y puts the element at that fraction of the room left in area, an absolute one
		/// is an offset from area's corner.
		/// </summary>
		internal Vector2 align(Rect area, float w, float h) {
			float x = positionAndSize.x <= 1 ? (area.width - w) * positionAndSize.x : positionAndSize.x;
			float y = positionAndSize.y <= 1 ? (area.height - h) * positionAndSize.y : positionAndSize.y;
			return new Vector2(area.x + x, area.y + y);
		}

		/// <summary>
		/// rect in screen pixels, origin top left: GUI units times the root's dpiScale.
		/// </summary>
		public Rect getAbsoluteRect() {
			iGUIElement top = this;
			while (top.container != null) {
				top = top.container;
			}
			float s = top is iGUIRoot ? ((iGUIRoot)top).dpiScale : 1f;
			return new Rect(rect.x * s, rect.y * s, rect.width * s, rect.height * s);
		}

		public void setEnabled(bool enabled) {
			this.enabled = enabled;
		}

		public void setOrder(int order) {
			this.order = order;
		}

		public void setOpacity(float opacity) {
			this.opacity = opacity;
		}

		public void setPositionAndSize(Rect positionAndSize) {
			this.positionAndSize = positionAndSize;
		}

		public void setX(float x) {
			positionAndSize.x = x;
		}

		public void setY(float y) {
			positionAndSize.y = y;
		}

		public void setWidth(float width) {
			positionAndSize.width = width;
		}

		public void setHeight(float height) {
			positionAndSize.height = height;
		}

		/// <summary>
		/// Moves opacity from its current value to the given one over time seconds.
		/// </summary>
		public void fadeTo(float opacity, float time) {
			fadeFrom = this.opacity;
			fadeTarget = opacity;
			fadeTime = time;
			fadeElapsed = 0f;
			fading = true;
		}

		/// <summary>
		/// Sets scale to from at once, then after delay seconds moves it to to over time seconds. A new call
		/// replaces the running tween.
		/// </summary>
		public void scaleTo(float from, float to, float delay, float time) {
			scale = new Vector2(from, from);
			scaleFrom = from;
			scaleTarget = to;
			scaleTime = time;
			scaleElapsed = -delay;
			scaling = true;
		}

		/// <summary>
		/// One frame from the root: advances the tweens, raises mouse over and out for the mouse point in
		/// screen pixels, then does the same for the items.
		/// </summary>
		internal void update(float deltaTime, Vector2 mouse, bool shown) {
			if (fading) {
				fadeElapsed += deltaTime;
				opacity = Mathf.Lerp(fadeFrom, fadeTarget, fadeTime > 0f ? fadeElapsed / fadeTime : 1f);
				fading = fadeElapsed < fadeTime;
			}
			if (scaling) {
				scaleElapsed += deltaTime;
				if (scaleElapsed >= 0f) {
					float s = Mathf.Lerp(scaleFrom, scaleTarget, scaleTime > 0f ? scaleElapsed / scaleTime : 1f);
					scale = new Vector2(s, s);
					scaling = scaleElapsed < scaleTime;
				}
			}
			bool over = shown && getAbsoluteRect().Contains(mouse);
			if (over != hovered) {
				hovered = over;
				raise(over ? mouseOverCallback : mouseOutCallback);
			}
			foreach (iGUIElement e in items) {
				e.update(deltaTime, mouse, shown && shows(e));
			}
		}

		/// <summary>
		/// The mouse button went down on the element (point in GUI units). An element that takes clicks
		/// returns true; the others let the press through to what lies below.
		/// </summary>
		internal virtual bool press(Vector2 point) {
			return false;
		}

		/// <summary>
		/// The button came up after a press the element took, wherever the mouse is.
		/// </summary>
		internal virtual void release() {

		}

		/// <summary>
		/// Press and release both on the element; twice when it follows a click on it within 0.3 seconds.
		/// </summary>
		internal virtual void click(Vector2 point, bool twice) {

		}

		/// <summary>
		/// The element gained or lost the keyboard, which goes to the element last pressed.
		/// </summary>
		internal virtual void focus(bool gained) {

		}

		/// <summary>
		/// Characters typed while the element has the keyboard, as Input.inputString gives them.
		/// </summary>
		internal virtual void type(string input) {

		}

		internal void raise(iGUIEventCallback callback) {
			if (callback != null) {
				callback(this);
			}
		}

		/// <summary>
		/// Applies typed input to text: a backspace removes the last character, a return is not added
		/// unless multiline, everything else is appended. Returns whether a return was typed.
		/// </summary>
		internal static bool edit(ref string text, string input, bool multiline) {
			bool enter = false;
			foreach (char c in input) {
				if (c == '\b') {
					text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
				} else if (c == '\n' || c == '\r') {
					enter = true;
					text = multiline ? text + "\n" : text;
				} else {
					text += c;
				}
			}
			return enter;
		}
	}
}
