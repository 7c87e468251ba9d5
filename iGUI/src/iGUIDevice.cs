namespace iGUI {
	/// <summary>
	/// The devices a ScreenScaleCondition can be limited to.
	/// </summary>
	public enum iGUIDevice {
		Any,
		Editor,
		Web,
		PC,
		Mac,
		AllStandalone,
		iOS,
		Android,
		AllMobile
	}
}
