/// <summary>
/// Receives iGUI element events: mouse over and out, clicks (single, double, up and down), value
/// change, focus, blur, enter key and tab change. Each handler gets the element that raised the
/// event and returns a bool.
/// </summary>
public interface iGUIListener {
	bool iGUIMouseOutEvent(iGUI.iGUIElement caller);
	bool iGUIMouseOverEvent(iGUI.iGUIElement caller);
	bool iGUIClickEvent(iGUI.iGUIElement caller);
	bool iGUIDoubleClickEvent(iGUI.iGUIElement caller);
	bool iGUIClickUpEvent(iGUI.iGUIElement caller);
	bool iGUIClickDownEvent(iGUI.iGUIElement caller);
	bool iGUIValueChangeEvent(iGUI.iGUIElement caller);
	bool iGUIFocusEvent(iGUI.iGUIElement caller);
	bool iGUIBlurEvent(iGUI.iGUIElement caller);
	bool iGUIEnterKeyEvent(iGUI.iGUIElement caller);
	bool iGUITabChangeEvent(iGUI.iGUIElement caller);
}
