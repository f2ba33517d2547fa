/*
 * Each frame casts a ray from the mouse through this camera, up to 1000 units on collisionLayer,
 * and moves the hit UA_3DUIBase through NORMAL, HOVER and PRESS. A click fires only when the
 * button is released over the same element that was pressed. Moving off an element returns it to
 * NORMAL.
 */
using UnityEngine;

// 立体UIを配置し、押したときに他のスクリプトを呼び出す［必須］

[RequireComponent(typeof(Camera))]
public class UA_3DUISystem : MonoBehaviour {

    public LayerMask collisionLayer;

    Camera cam;
    UA_3DUIBase currentUI;

    Vector3 OldMousePosition;

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    /// <summary>
    /// When given the element hit this frame, it keeps that element's state if it is already
    /// current. Otherwise the previous element goes back to NORMAL and is cleared.
    /// </summary>
    void ResetCurrentUI(UA_3DUIBase ui = null)
    {
        if (ui == currentUI)
        {
            return;
        }

        if (currentUI)
        {
            currentUI.SetState( UA_3DUIBase.UA_3DUISTATE.NORMAL );
            currentUI = null;
        }
    }

    void Update()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000.0f, collisionLayer))
        {
            GameObject Collided = hit.collider.gameObject;
            UA_3DUIBase ui = Collided.GetComponent<UA_3DUIBase>();
            if (ui != null)
            {
                ResetCurrentUI(ui);
                currentUI = ui;

                // PRESS needs HOVER first, so holding the button while moving onto an element does
                // not press it; the button must be released and pressed again.
                if (Input.GetMouseButton(0))
                {
                    if (currentUI.GetState() == UA_3DUIBase.UA_3DUISTATE.HOVER)
                    {
                        currentUI.SetState( UA_3DUIBase.UA_3DUISTATE.PRESS);
                    }
                }
                else
                {
                    if (currentUI.GetState() == UA_3DUIBase.UA_3DUISTATE.PRESS)
                    {
                        currentUI.DoClick();
                    }
                    currentUI.SetState( UA_3DUIBase.UA_3DUISTATE.HOVER );
                }
            }
        }
        else
        {
            ResetCurrentUI();
        }
    }
}
