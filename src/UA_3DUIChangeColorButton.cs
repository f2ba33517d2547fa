/*
 * Opens a UA_ColorGUI picker on click and hands it the target renderer's shared material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UA_3DUIChangeColorButton : UA_3DUIBase {

	// UA_ColorGUI を生成してカラーを指定します
	public MeshRenderer target;
    public UA_ColorGUI colorGUI;

    override public void DoClick()
    {
        // Activation and fade-in run only while the picker is hidden; the SetMaterial call below
        // runs on every click, whether the picker is open or not.
        if (colorGUI != null && !colorGUI.gameObject.activeSelf)
        {
            colorGUI.gameObject.SetActive(true);

			UA_UIFadeIn fadeIn = colorGUI.GetComponent<UA_UIFadeIn>();
			if (fadeIn != null)
			{
				fadeIn.Target = 1.0f;
			}
        }

		// With a picker assigned, target must be assigned too.
		if (colorGUI != null)
			colorGUI.SetMaterial( target.sharedMaterial );

    }
}
