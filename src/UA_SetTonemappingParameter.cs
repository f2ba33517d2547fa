using UnityEngine;

/// <summary>
/// Reads the blended Param of the box parent on the same object every frame.
/// </summary>
[RequireComponent(typeof(UA_ParameterBoxParent))]
public class UA_SetTonemappingParameter : MonoBehaviour {
	public Tonemapping tonemapping;
	public bool exposure;
	public bool Middlegrey;
	UA_ParameterBoxParent bp;
	// Use this for initialization
	void Start () {
		bp = GetComponent<UA_ParameterBoxParent> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Both flags may be set at once; then exposure and middle grey get the same value.
		if (exposure) {
			tonemapping.exposureAdjustment=bp.Param;
		}
		if (Middlegrey) {
			tonemapping.middleGrey=bp.Param;
		}
	}
}
