/*
 * Eases Param toward the value of the child box with the highest influence among those whose
 * Inside flag is set, or holds it when none is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA_ParameterBoxParent : MonoBehaviour {
	public float Param;
	List<UA_ParameterBox> paramBox;
	public float Transition=0.1f;
	// Use this for initialization
	void Start () {
		paramBox = new List<UA_ParameterBox> ();
		paramBox.AddRange (GetComponentsInChildren<UA_ParameterBox> ());
	}
	
	// Update is called once per frame
	void Update () {
		// Because the comparison is strict, the first box found wins a tie in influence.
		float maxInfluence = float.MinValue;
		float p= Param;
		for(int i=0;i<paramBox.Count;i++){
			if(paramBox[i].Inside && paramBox[i].Influence>maxInfluence){
				maxInfluence=paramBox[i].Influence;
				p=paramBox[i].Param;
			}
		}
		// The blend factor is Transition times deltaTime, e.g. 0.1 × 0.016 = 0.0016, so Param
		// moves only slightly each frame.
		Param = Mathf.Lerp (Param, p, Transition * Time.deltaTime);

	}
}
