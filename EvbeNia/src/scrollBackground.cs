/*
 * Shifts the renderer's texture offset left by elapsed time times scrollSpeed each frame.
 */
using UnityEngine;

public class scrollBackground : MonoBehaviour
{
	public float scrollSpeed = 0.5f;

	void Start()
	{
	}
	
	void Update()
	{
		float offset = Time.time * scrollSpeed;
		renderer.material.mainTextureOffset = new Vector2 (-offset, 0);
	}
}
