/*
 * Builds one UI entry per UA_SetMaterial by cloning UITemplate under TargetParentUI. Each entry
 * shows the material's texture, tint and name, and passes its Key and Value to a UA_InfoButton on
 * the clone.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UA_SetMaterialUIGenerator : MonoBehaviour
{
	
	public GameObject UITemplate;

	public RectTransform TargetParentUI;

	public bool OnStartup;

	public void Start()
	{
		if( OnStartup )
		{
			// At startup it lists this object's own UA_SetMaterial components and keeps any
			// existing children.
			Set( new List<UA_SetMaterial>(GetComponents<UA_SetMaterial>()),false );
		}
	}

	public void Set( List<UA_SetMaterial> changeMaterials, bool bDeleteChilds = true )
	{
		UA_UIFadeIn UIFadeIn = GetComponent<UA_UIFadeIn>();

		// Any UA_UIFadeIn is restored before the entries change and initialized again once all of
		// them are built.
		if( UIFadeIn != null ) UIFadeIn.Restore();

		if( bDeleteChilds ) DeleteChilds();
		
		for( int i = 0; i < changeMaterials.Count; i++ )
		{
			GameObject go = Instantiate( UITemplate ) as GameObject;
			
			go.SetActive(true);

			go.transform.parent = TargetParentUI;
			
			go.GetComponent<RectTransform>().localScale = Vector3.one;
			
			RawImage ri = go.GetComponent<RawImage>();
			
			Text text = go.GetComponentInChildren<Text>();
			if( text != null )
			{
				text.text = changeMaterials[i].material.name;

				// A non-empty DisplayText replaces the material name.
				if( changeMaterials[i].DisplayText.Length > 0 ) text.text = changeMaterials[i].DisplayText;
			}
			
			if( ri != null )
			{
				ri.texture = changeMaterials[i].material.mainTexture;
				ri.color = changeMaterials[i].material.color;

				// Alpha is forced to 1, so the tint shows opaque whatever the material's alpha.
				ri.color = new Color(ri.color.r,ri.color.g,ri.color.b,1.0f);
			}
			
			UA_InfoButton ib = go.GetComponent<UA_InfoButton>();
			if( ib != null )
			{
				ib.Key = changeMaterials[i].Key;
				ib.Value = changeMaterials[i].Value;
			}
		}

		if( UIFadeIn != null ) UIFadeIn.Init();
	}

	void DeleteChilds()
	{
		for( int i = 0; i < TargetParentUI.childCount; i++ )
		{
			// Destroy takes effect at the end of the frame, so childCount and the indices stay
			// stable during this loop.
			Destroy(TargetParentUI.GetChild(i).gameObject);
		}
	}

}
