/*
 * A click on the attached Button hides the GUI of the first UA_ONOFF2DGUI found, through
 * SetONOFF(false).
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UA_OFFGUI : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(Off);
    }
    void Off()
    {
        UA_ONOFF2DGUI gui = FindObjectOfType<UA_ONOFF2DGUI>();
        gui.SetONOFF(false);
    }
}
