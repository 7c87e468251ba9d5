/*
 * Receives pointer gestures in screen coordinates: clicks, double clicks and drags.
 */
using UnityEngine;

public interface ILgInputListener {
	/// <summary>
	/// The only handler that returns a value.
	/// </summary>
	bool DoClick(Vector2 screenPos);
	void DoAllClicks(Vector2 screenPos);
	void DoDoubleClick(Vector2 screenPos);
	void DoDragBegin(Vector2 screenPos);
	void DoDragging(Vector2 deltaPos, Vector2 screenPos);
	void DoDragEnd(Vector2 screenPos);
}
