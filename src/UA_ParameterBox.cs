/*
 * Holds Param and Influence values and sets Inside on trigger enter; any single exit clears it.
 */
using UnityEngine;

// 衝突判定から特定の値を返す

public class UA_ParameterBox : MonoBehaviour {

	public float Param;
	public bool Inside;

	public float Influence = 1f;

	void OnTriggerEnter(Collider c)
	{
		Inside = true;
	}
	
	void OnTriggerExit(Collider c)
	{
		Inside = false;
	}
}
