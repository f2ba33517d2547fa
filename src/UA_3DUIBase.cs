/*
 * Eases a 3D UI element's scale toward a per-state target, shrinks it when it is close to the
 * player's head, and turns it to face away from the head each frame. UA_3DUISystem sets the state
 * and calls DoClick, which subclasses override.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UA_3DUIBase : MonoBehaviour {
    public enum UA_3DUISTATE
    {
	    NORMAL,
	    HOVER,
	    PRESS
    }

    // UI サイズ
    public float NormalScale = 0.2f;
    public float HoverScale = 0.25f;
    public float PressScale = 0.225f;

    private float TargetScale;
    private float CurrentScale;

    private UA_3DUISTATE currentState;

    void Start()
    {
        SetState(UA_3DUISTATE.NORMAL);

        CurrentScale = NormalScale; 
        TargetScale = NormalScale; 
    }

    void Update()
    {
        Transform Head = UA_GlobalPlayerInfo.Instance.m_HeadTransform;
        if (Head == null)
        {
            return;
        }

        // The factor 20·deltaTime closes about a third of the remaining gap per frame at 60 fps;
        // when it exceeds 1, Lerp clamps it and the scale snaps to the target.
        CurrentScale = Mathf.Lerp(CurrentScale, TargetScale, 20.0f * Time.deltaTime);

        // Distance minus 0.5, clamped to 0..1: zero size within 0.5 units, half size at 1.0, full
        // size from 1.5 on.
        float DepthScale = Mathf.Clamp01((transform.position - Head.position).magnitude - 0.5f);

        this.transform.localScale = new Vector3(CurrentScale, CurrentScale, CurrentScale) * DepthScale;

        if (Head)
        {
            transform.LookAt(transform.position + (transform.position - Head.position), Vector3.up);
        }
    }

    public UA_3DUISTATE GetState()
    {
        return currentState;
    }

    public void SetState(UA_3DUISTATE state)
    {
        currentState = state;

        switch (currentState)
        {
            case UA_3DUISTATE.NORMAL:
                TargetScale = NormalScale;
                break;

		    case UA_3DUISTATE.HOVER:
                TargetScale = HoverScale;
			    break;

		    case UA_3DUISTATE.PRESS:
                TargetScale = PressScale;
			    break;
        }
    }

    virtual public void DoClick()
    {
    }
}
