/*
 * Toggles a check state on each click, swaps this renderer's shared material to match, and invokes
 * button2D when checked or button2DAlt when unchecked.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UA_3DUICheckBox : UA_3DUIBase {

	// チェックオンオフの状態に応じてマテリアルを切り替えます
	public Button button2D;
    public Button button2DAlt;
	public Material OnMaterial;
	public Material OffMaterial;
    public bool CurrentCheck = true;

    override public void DoClick()
    {
        // CurrentCheck starts true, so the first click turns it off and fires button2DAlt.
        CurrentCheck = !CurrentCheck;

        if (CurrentCheck)
        {
			renderer.sharedMaterial = OnMaterial;
            if (button2D != null)
            {
                button2D.onClick.Invoke();
            }
        }
        else
        {
			renderer.sharedMaterial = OffMaterial;
            if (button2DAlt != null)
            {
                button2DAlt.onClick.Invoke();
            }
        }
    }
}
