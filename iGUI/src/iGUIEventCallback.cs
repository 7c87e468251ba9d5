namespace iGUI {
	/// <summary>
	/// An element's event handler; caller is the element the event happened on.
	/// </summary>
	public delegate void iGUIEventCallback(iGUIElement caller);
}
