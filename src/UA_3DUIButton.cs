/*
 * A click is forwarded to an optional UnityUI Button by invoking its onClick listeners; with none
 * assigned, a click does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UA_3DUIButton : UA_3DUIBase {

	// UnityUI の Button をセットしておくと、DoClick でクリックされます
    public Button button2D;

    override public void DoClick()
    {
        if (button2D != null)
        {
            button2D.onClick.Invoke();
        }
    }
}
