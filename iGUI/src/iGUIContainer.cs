using UnityEngine;

namespace iGUI {
	/// <summary>
	/// An element that holds other elements.
	/// </summary>
	public class iGUIContainer : iGUIElement {
		public iGUILayout layout;

		/// <summary>
		/// Makes a child object named name (the type's name if none) with a T on it, runs its onCreate and
		/// returns it. refreshRect on the container then places it.
		/// </summary>
		public T addElement<T>(int order = 0, string name = null) where T : iGUIElement {
			GameObject go = new GameObject(name ?? typeof(T).Name);
			go.transform.parent = transform;
			T element = go.AddComponent<T>();
			element.order = order;
			element.onCreate();
			return element;
		}

		/// <summary>
		/// Adds a copy of the smart object's prefab (see SmartObjectLoader) as an item and returns its
		/// element, placed; null when there is no such prefab.
		/// </summary>
		public iGUIElement addSmartObject(string name) {
			GameObject prefab = SmartObjectLoader.getSmartObject(name);
			if (prefab == null) {
				return null;
			}
			GameObject go = (GameObject)Instantiate(prefab);
			go.transform.parent = transform;
			iGUIElement element = go.GetComponent<iGUIElement>();
			element.refreshRect();
			return element;
		}

		/// <summary>
		/// Takes the element out of the items at once; its object is destroyed at the end of the frame.
		/// </summary>
		public void removeElement(iGUIElement element) {
			element.transform.parent = null;
			Destroy(element.gameObject);
		}

		public void removeAll() {
			foreach (iGUIElement e in items) {
				removeElement(e);
			}
		}

		internal override Vector2 placeItem(iGUIElement item, float w, float h) {
			Vector2 pos = base.placeItem(item, w, h);
			if (layout == iGUILayout.HorizontalDense) {
				iGUIElement before = previous(item);
				pos.x = before != null ? before.rect.x + before.rect.width + before.margin.right : rect.x;
			}
			return pos;
		}

		/// <summary>
		/// The enabled item laid out just before item, or null.
		/// </summary>
		internal iGUIElement previous(iGUIElement item) {
			iGUIElement before = null;
			foreach (iGUIElement e in items) {
				if (e == item) {
					break;
				}
				if (e.enabled) {
					before = e;
				}
			}
			return before;
		}
	}
}
