namespace iGUI {
	/// <summary>
	/// Base of the game's own containers.
	/// </summary>
	public class iGUICustomContainer : iGUIContainer {
	}
}
