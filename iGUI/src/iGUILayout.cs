namespace iGUI {
	/// <summary>
	/// How a container places its items: Free by each item's own positionAndSize, HorizontalDense side by
	/// side from the left edge with no gaps.
	/// </summary>
	public enum iGUILayout {
		Free,
		HorizontalDense
	}
}
