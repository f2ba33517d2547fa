using UnityEngine;
using System;
using System.Collections.Generic;


public class LANRIVEL_UVAnimation : MonoBehaviour
{
		Vector2 temp;
		public	Vector2	scrollSpeed = Vector2.zero;
		List<Renderer> rendererList;
		public string propertyName = "_MainTex";
		
		void Start ()
		{
			temp = Vector2.zero;
			rendererList = new List<Renderer>(GetComponentsInChildren<Renderer>());
			// The object's own Renderer is added only when the children search did not already
			// return it.
			if(GetComponent<Renderer>() != null && !rendererList.Contains(GetComponent<Renderer>())){rendererList.Add(GetComponent<Renderer>());}
			if(rendererList.Count == 0){throw new System.Exception("Rendererが見つかりませんでした。");}
		}
	
	
		void Update ()
		{
				temp.x += Time.deltaTime * scrollSpeed.x;
				// The remainder keeps the offset within one texture repeat so it never grows
				// without limit. It can be negative when the speed is negative.
				temp.x = temp.x % 1.0f;
				temp.y += Time.deltaTime * scrollSpeed.y;
				temp.y = temp.y % 1.0f;
				
				for(int i = 0; i < rendererList.Count; ++ i){
						// Renderer.material gives each renderer its own material copy, so shared
						// materials are left alone.
						rendererList [i].material.SetTextureOffset (propertyName, temp);
				}
		}
}
