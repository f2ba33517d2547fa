/*
 * God-mode control that acts only while Time.timeScale is zero. Each axis call moves or turns the
 * character immediately from the raw axis value, with no stored velocity and no easing. It uses
 * unscaled frame time, because Time.deltaTime is zero while time is stopped. Axis roles follow
 * flight mode, and head pitch is held out of the same 80–90 and 270–280 degree bands.
 */
using UnityEngine;

// 神モード
public class UA_GodMode : UA_PlayerControlModeBase
{
    UA_PlayerController m_pc;
    public UA_GodMode(   
        CharacterController cc,
        Transform head, 
        UA_AxisMap axismap)
        : base(cc, head, axismap)
    {
        // Read once at construction, so the singleton's controller must already be assigned.
        m_pc = UA_GlobalPlayerInfo.Instance.m_pc;
    }

    public override void OnFrame(UA_INPUTAXIS axis, Vector2 Delta)
    {
        // 時間止め
        if(Time.timeScale != 0)
        {
            // While the game runs normally this mode does nothing.
            return;
        }
        // とめても動く
        float FrameTime = Time.unscaledDeltaTime;

        if (axis == m_axismap.m_LeftAxis)
        {
            // Speed is multiplied in before the direction is transformed, and the yaw and move
            // both happen inside this one call.
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(0, 0, Delta.y * m_pc.飛行速度));
            m_cc.transform.Rotate(Vector3.up, Delta.x * FrameTime * m_pc.回転速度);
            m_cc.Move(MoveTargetSpeed * FrameTime);
        }
        else if (axis == UA_INPUTAXIS.LEFT_STICK)
        {
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(Delta.x*m_pc.飛行速度, 0.0f, Delta.y * m_pc.飛行速度));
            m_cc.Move(MoveTargetSpeed * FrameTime);
        }
        else if (axis == m_axismap.m_MiddleAxis)
        {
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(Delta.x * m_pc.飛行速度, Delta.y * m_pc.飛行速度, 0));
            m_cc.Move(MoveTargetSpeed * FrameTime);
        }
        else if (axis == UA_INPUTAXIS.LR)
        {
            // The vertical move is along the body's local up axis, unlike flight mode, which sets
            // world y.
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(0, (-Delta.x + Delta.y) * m_pc.飛行速度, 0));
            m_cc.Move(MoveTargetSpeed * FrameTime);
        }
        else if (axis == m_axismap.m_RightAxis || axis == UA_INPUTAXIS.RIGHT_STICK)
        {
            // Pitch comes from Delta.y, and the two bands below then pull it back to 80 or 280
            // degrees if it has just crossed the limit.
            m_head.Rotate(-Delta.y *FrameTime * m_pc.回転速度, 0, 0);
            if (m_head.rotation.eulerAngles.x > 80f)
            {
                if (m_head.rotation.eulerAngles.x < 90f)
                {
                    m_head.Rotate(-(m_head.rotation.eulerAngles.x - 80.0f), 0, 0);
                }
            }
            if (m_head.rotation.eulerAngles.x < 280f)
            {
                if (m_head.rotation.eulerAngles.x > 270f)
                {
                    m_head.Rotate(-(m_head.rotation.eulerAngles.x - 280.0f), 0, 0);
                }
            }
            m_cc.transform.Rotate(Vector3.up, Delta.x * FrameTime * m_pc.回転速度);
        }
    }
}
