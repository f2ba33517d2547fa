/*
 * Toggles a panel of UA_UIFadeIn children between shown and hidden. A key release, chosen mouse
 * clicks from UA_MouseEvents, or a SetONOFF call changes On. Each change then calls ONOFF, which
 * pushes a fade target of 1 or 0 to every fade child, inactive ones included. Start applies the
 * initial hidden state before subscribing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(UA_MouseEvents))]
public class UA_ONOFF2DGUI : MonoBehaviour
{
    public KeyCode Key;
    public bool UseLeftClick;
    public bool UseMiddleClick;
    public bool UseRightClick;
    public bool UseCenterClick;
    public float CenterClickArea = 0.1f;
    private bool On = false;
    // Use this for initialization
    void Start()
    {
        ONOFF();

        UA_MouseEvents me = this.GetComponent<UA_MouseEvents>();
        me.OnRightMouseButtonClick += me_OnRightMouseButtonClick;
        me.OnLeftMouseButtonClick += me_OnLeftMouseButtonClick;
        me.OnMidMouseButtonClick += me_OnMidMouseButtonClick;
    }

    void me_OnMidMouseButtonClick()
    {
        if (UseMiddleClick)
        {
            On = !On;
            ONOFF();
        }
    }

    void me_OnLeftMouseButtonClick()
    {
        if (UseLeftClick)
        {
            On = !On;
            ONOFF();
        }

        if (UseCenterClick)
        {
            // Distance of the mouse from the screen centre, as a fraction of the width and height;
            // for example, x = 960 on a 1920-wide screen gives 0.
            float x = Mathf.Abs((Input.mousePosition.x / Screen.width) - 0.5f);
            float y = Mathf.Abs((Input.mousePosition.y / Screen.height) - 0.5f);

            // A negative area is raised to 0, so no click counts as central. With both left and
            // centre clicks enabled, a central left click flips On twice and leaves it unchanged.
            CenterClickArea = Mathf.Max(0, CenterClickArea);
            if (x < CenterClickArea && y < CenterClickArea)
            {
                On = !On;
                ONOFF();
            }
        }

    }

    void me_OnRightMouseButtonClick()
    {
        if (UseRightClick)
        {
            On = !On;
            ONOFF();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(Key))
        {
            On = !On;
            ONOFF();
        }
    }


    void ONOFF()
    {
        UA_UIFadeIn[] ft = this.GetComponentsInChildren<UA_UIFadeIn>(true);
        float target = On ? 1 : 0;
        foreach (UA_UIFadeIn item in ft)
        {
            // Only showing activates the objects; hiding just lowers the target, and UA_UIFadeIn
            // deactivates itself once it has faded out.
            if (On)
            {
                item.gameObject.SetActive(true);
            }
            item.Target = target;
        }
    }

    public void SetONOFF(bool b)
    {
        On = b;
        ONOFF();
    }
}
