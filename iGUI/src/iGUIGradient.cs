namespace iGUI {
	/// <summary>
	/// A colour gradient backdrop. Nothing in the game sets or reads anything on it.
	/// </summary>
	public class iGUIGradient : iGUIElement {
	}
}
