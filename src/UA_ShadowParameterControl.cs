using UnityEngine;

/// <summary>
/// Control shadow distance parameters by the camera height.
/// 
/// Attach this script to the object with UA_ShadowCaster.
/// カメラの高さに応じてシャドウ距離のパラメータを制御する
/// </summary>
[RequireComponent(typeof(UA_ShadowCaster))]
public class UA_ShadowParameterControl : MonoBehaviour {
	
	/// <summary>
	/// Between minHeight and maxHeight the shadow distance rate moves linearly from min to max
	/// rate; equal heights divide by zero.
	/// </summary>
	public float minHeight;
	public float maxHeight = 500;
	public float minShadowDistanceRate = 3;
	public float maxShadowDistanceRate = 10.0f;
	
}
