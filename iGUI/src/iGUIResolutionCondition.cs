namespace iGUI {
	/// <summary>
	/// Which screen value a ScreenScaleCondition range is checked against; Any checks none.
	/// </summary>
	public enum iGUIResolutionCondition {
		Any,
		Width,
		Height,
		Dpi
	}
}
