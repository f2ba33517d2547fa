/*
 * Scrolls a texture offset on this object's renderers and its children's renderers at scrollSpeed
 * units per second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class LANRIVEL_UVAnimation : MonoBehaviour
{
		Vector2 offset;
		public	Vector2	scrollSpeed = Vector2.zero;
		List<Renderer> rendererList;
		public string propertyName = "_MainTex";
		
		void Start ()
		{
			offset = Vector2.zero;
			rendererList = new List<Renderer>(GetComponentsInChildren<Renderer>());
			if(GetComponent<Renderer>() != null && !rendererList.Contains(GetComponent<Renderer>())){rendererList.Add(GetComponent<Renderer>());}
			if(rendererList.Count == 0){throw new System.Exception("Rendererが見つかりませんでした。");}
		}
	
	
		void Update ()
		{
				offset.x += Time.deltaTime * scrollSpeed.x;
				// The remainder keeps each component within (-1, 1), for example 1.2 becomes 0.2,
				// while a negative speed stays negative, so -1.3 becomes -0.3.
				offset.x = offset.x % 1.0f;
				offset.y += Time.deltaTime * scrollSpeed.y;
				offset.y = offset.y % 1.0f;
				
				for(int i = 0; i < rendererList.Count; ++ i){
						// Renderer.material gives each renderer its own material instance, so
						// other users of a shared material are unaffected.
						rendererList [i].material.SetTextureOffset (propertyName, offset);
				}
		}
}
