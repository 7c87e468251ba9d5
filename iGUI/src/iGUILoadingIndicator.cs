namespace iGUI {
	/// <summary>
	/// A busy indicator. Nothing in the game sets or reads anything on it.
	/// </summary>
	public class iGUILoadingIndicator : iGUIElement {
	}
}
