/*
 * Keeps one Button among its descendants marked as selected. Select tints that button with
 * ToggleColor and every other button with NormalColor, and tells each button's UA_ToggleButton
 * whether it is selected.
 */
using UnityEngine;
using UnityEngine.UI;


public class UA_ToggleButtonGroup : MonoBehaviour
{
    [HideInInspector]
    public Button LastSelectedButton;

    public Color NormalColor = Color.white;
    public Color ToggleColor = Color.cyan;

    // Use this for initialization
    public void Start()
    {
    }


    public void Select(Button b)
    {
        this.LastSelectedButton = b;
        Button[] buttons = this.GetComponentsInChildren<Button>();
        foreach (Button item in buttons)
        {
            if (item != b)
            {
                // Tints the button's Image when it has one, otherwise a RawImage on the same
                // object; with neither, only the selection state changes.
                if (item.image != null)
                    item.image.color = NormalColor;
                else
                {
                    RawImage ri = item.GetComponent<RawImage>();
                    if (ri != null)
                    {
                        ri.color = NormalColor;
                    }
                }
                // Every descendant Button is expected to carry a UA_ToggleButton.
                item.GetComponent<UA_ToggleButton>().SetSelect(false);
            }
        }

        if (b.image != null)
            b.image.color = ToggleColor;
        else
        {
            RawImage ri = b.GetComponent<RawImage>();
            if (ri != null)
            {
                ri.color = ToggleColor;

            }
        }
        b.GetComponent<UA_ToggleButton>().SetSelect(true);
    }
}
