namespace iGUI {
	/// <summary>
	/// A scroll view. Nothing in the game scrolls one, so it draws its items where they are.
	/// </summary>
	public class iGUIScrollView : iGUIContainer {
	}
}
