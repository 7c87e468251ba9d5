using UnityEngine;
using iGUI;

/// <summary>
/// Attach to the fade prefab plane. Sets the opacity of the fade.
/// </summary>
public class FadePlaneHider : MonoBehaviour
{
	void Start()
	{
		// Full opacity at start means the scene opens covered by the fade plane.
		gameObject.GetComponent<iGUIImage>().setOpacity(1.0f);
	}	
}
