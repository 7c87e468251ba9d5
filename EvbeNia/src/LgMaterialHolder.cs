using UnityEngine;

/* A kluge to push material onto local hierarchy for things like anchoring !*/
public class LgMaterialHolder : MonoBehaviour{

	public Material[] materials;

	/// <summary>
	/// Holds material references only, so its updates are switched off.
	/// </summary>
	void Start(){
		this.enabled = false;
	}
}
