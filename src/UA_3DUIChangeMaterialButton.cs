/*
 * Opens a hidden UA_SetMaterialUIGenerator on click, fading it in and filling it from
 * ChangeObject.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UA_3DUIChangeMaterialButton : UA_3DUIBase {
    // UA_SetMaterialUIGenerator を生成してマテリアルを指定します
	public UA_SetMaterialUIGenerator materialUI;
	public Transform ChangeObject;

    public override void DoClick()
    {
        // When the panel is already active the click does nothing, so the list is only built on
        // opening.
        if (materialUI != null && !materialUI.gameObject.activeSelf)
        {
            materialUI.gameObject.SetActive(true);

			UA_UIFadeIn fadeIn = materialUI.GetComponent<UA_UIFadeIn>();
			if (fadeIn != null)
			{
				fadeIn.Target = 1.0f;
			}

			// Every UA_SetMaterial component on ChangeObject, in GetComponents order, is copied
			// into a new list for Set.
			UA_SetMaterial[] setMat = ChangeObject.GetComponents<UA_SetMaterial>();
			materialUI.Set( new List<UA_SetMaterial>(setMat), true );
        }
    }
}
