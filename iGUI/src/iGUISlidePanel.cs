namespace iGUI {
	/// <summary>
	/// A container of pages, one panel each.
	/// </summary>
	public class iGUISlidePanel : iGUIContainer {
		/// <summary>
		/// Adds a page after the others: a panel that fills the slide area.
		/// </summary>
		public iGUIPanel newPanel() {
			iGUIPanel panel = addElement<iGUIPanel>(items.Count);
			panel.refreshRect();
			return panel;
		}
	}
}
