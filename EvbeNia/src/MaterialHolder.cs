using UnityEngine;

/// <summary>
/// Holds materials for other scene objects to read; Start disables the component, so it never
/// receives Update calls.
/// </summary>
public class MaterialHolder : MonoBehaviour {
	
	public Material[] materials;
	
	// Use this for initialization
	void Start () {
		enabled = false;
	}
	
}
