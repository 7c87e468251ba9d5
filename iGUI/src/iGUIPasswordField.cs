namespace iGUI {
	/// <summary>
	/// A text field that shows a star for each character.
	/// </summary>
	public class iGUIPasswordField : iGUITextfield {
		internal override string text {
			get { return new string('*', value.Length); }
		}
	}
}
