using UnityEngine;

/// <summary>
/// Make distant shadowmap.
/// 
/// Attach this script to your Directional Light.
/// 遠景用のシャドウマップを生成する
/// ライトにアタッチしてください。
/// </summary>
[RequireComponent(typeof(UA_TransparentShadow))]
public class UA_DistantShadowSetting : MonoBehaviour {
	
	/// <summary>
	/// Only runs when distant shadows are on; each lightmap's far map is replaced by its near map.
	/// </summary>
	void Start () 
	{
		UA_TransparentShadow transparent = GetComponent<UA_TransparentShadow>();
		
		// 遠景シャドウマップが有効な場合は、
		// ライトマップのFarをNearで置き換える
		if(transparent.EnableDistantShadowmap)
		{
			light.alreadyLightmapped = false;
			LightmapData[] lightmaps = LightmapSettings.lightmaps;
			// The array is written back after the loop because LightmapSettings.lightmaps returns
			// a copy.
			for(int i = 0 ; i < LightmapSettings.lightmaps.Length ; i++)
			{
				lightmaps[i].lightmapFar
					= LightmapSettings.lightmaps[i].lightmapNear; 
			}
			LightmapSettings.lightmaps = lightmaps;
		}
	}
}
