/*
 * Sets the fade Target of each UA_UIFadeIn below it, inactive ones included, to 0 whenever a left,
 * right or middle click from UA_MouseEvents lands outside this object's rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(UA_MouseEvents))]
public class UA_UIOFFClickOutside : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        UA_MouseEvents me = GetComponent<UA_MouseEvents>();
        me.OnLeftMouseButtonClick += me_OnLeftMouseButtonClick;
        me.OnRightMouseButtonClick += me_OnRightMouseButtonClick;
        me.OnMidMouseButtonClick += me_OnMidMouseButtonClick;
    }

    void me_OnMidMouseButtonClick()
    {
        Check();
    }

    void me_OnRightMouseButtonClick()
    {
        Check();
    }

    void me_OnLeftMouseButtonClick()
    {
        Check();
    }

    void Check()
    {
        if (!ContainRect(GetComponent<RectTransform>()))
        {
            UA_UIFadeIn[] ft = GetComponentsInChildren<UA_UIFadeIn>(true);
            foreach (UA_UIFadeIn item in ft)
            {
                item.Target = 0f;
            }
        }
    }

    public bool ContainRect(RectTransform r)
    {
        Vector3[] corners = new Vector3[4];
        r.GetWorldCorners(corners);

        // World corners come in the order bottom-left, top-left, top-right, bottom-right, so
        // corner 0 gives the origin, 3 gives the width and 1 gives the height. Unlike UA_UIFade,
        // no margin is added, and the rect is compared directly with the screen mouse position.
        Rect rect = new Rect(corners[0].x, corners[0].y, corners[3].x - corners[0].x, corners[1].y - corners[0].y);

        Vector3 mousePos = Input.mousePosition;
        return rect.Contains(mousePos);
    }
}
