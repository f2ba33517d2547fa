using UnityEngine;
 
#if UNITY_EDITOR  
using UnityEditor;
#endif
using System.Collections.Generic;

[ExecuteInEditMode]
public class UA_UseBoxCubemap : MonoBehaviour {

	MaterialPropertyBlock mpb;
	public UA_BoxCubemap Cubemap;
	List<Renderer> mrs;

	void OnEnable () 
	{
		mrs = new List<Renderer>();
		mrs.AddRange(transform.GetComponentsInChildren<Renderer> (true));
	}

	// Update is called once per frame
	void Update () 
	{
		mpb = new MaterialPropertyBlock ();

		if (Cubemap != null && Cubemap.rMap != null) 
		{
			mpb.AddTexture ("_Cube0", Cubemap.rMap);
			mpb.AddVector ("_CubemapPos0", Cubemap.CubemapCenter);
			mpb.AddMatrix ("_WorldToLocal0", Cubemap.CalcMat ());
		}

		for (int i = 0; i < mrs.Count; i++) 
		{
			if(mrs[i]==null)continue;
			mrs[i].SetPropertyBlock(mpb);
		}

	} 
}
