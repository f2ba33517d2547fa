/*
 * Flight control: each per-axis input call eases a stored move velocity and turn velocity toward
 * the axis value, and the parameterless OnFrame applies both and then decays them toward zero. A
 * left-axis drag drives forward and yaw, LEFT_STICK moves forward and sideways, the middle axis
 * moves within the body's right/up plane, and LR sets world vertical speed. The right axis or
 * stick turns. Head pitch is pulled out of the 80–90 and 270–280 degree bands so the view stops
 * near straight down or straight up.
 */
using UnityEngine;

// 飛行モード
public class UA_FlyMode : UA_PlayerControlModeBase
{
    UA_PlayerController m_pc;
    public UA_FlyMode(
        CharacterController cc,
        Transform head,
        UA_AxisMap axismap)
        : base(cc, head, axismap)
    {
        // Read once at construction, so the singleton's controller must already be assigned when
        // the mode is built.
        m_pc = UA_GlobalPlayerInfo.Instance.m_pc;
    }

    Vector3 MoveSpeed;
    Vector2 RotateSpeed;
    public override void OnFrame(UA_INPUTAXIS axis, Vector2 Delta)
    {
        if (axis == m_axismap.m_LeftAxis)
        {
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(0, 0, Delta.y));
            // The Lerp factor is deltaTime times 加速; at 60 fps with 加速 6, each call closes 10% of
            // the gap to the target.
            RotateSpeed = Vector2.Lerp(RotateSpeed, new Vector2(Delta.x, 0f), Time.deltaTime * m_pc.加速);
            MoveSpeed = Vector3.Lerp(MoveSpeed, MoveTargetSpeed, Time.deltaTime * m_pc.加速);
        }
        else if (axis == UA_INPUTAXIS.LEFT_STICK)
        {
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(Delta.x, 0.0f, Delta.y));
            MoveSpeed = Vector3.Lerp(MoveSpeed, MoveTargetSpeed, Time.deltaTime * m_pc.加速);
        }
        else if (axis == m_axismap.m_MiddleAxis)
        {
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(Delta.x, Delta.y, 0));
            MoveSpeed = Vector3.Lerp(MoveSpeed, MoveTargetSpeed, Time.deltaTime * m_pc.加速);
        }
        else if (axis == UA_INPUTAXIS.LR)
        {
            // Only world y is changed: Delta.x pushes the target down and Delta.y pushes it up, so
            // both held at once cancel.
            MoveSpeed.y = Mathf.Lerp(MoveSpeed.y, -Delta.x + Delta.y, Time.deltaTime * m_pc.加速);
        }
        else if (axis == m_axismap.m_RightAxis || axis == UA_INPUTAXIS.RIGHT_STICK)
        {
            RotateSpeed = Vector2.Lerp(RotateSpeed, new Vector2(Delta.x, Delta.y), Time.deltaTime * m_pc.加速);
        }
    }

    public override void OnFrame()
    {
        m_cc.Move(MoveSpeed * m_pc.飛行速度 * Time.deltaTime);
        MoveSpeed = Vector3.Lerp(MoveSpeed, Vector3.zero, Time.deltaTime * m_pc.減衰);

        // Euler x runs 0–360 with down positive, so 85 means 5 degrees past the lower limit and is
        // turned back by -5 to land on 80; 275 is turned forward to 280.
        m_head.Rotate(-RotateSpeed.y * Time.deltaTime * m_pc.回転速度, 0, 0);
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

        // Yaw goes on the body around world up, while pitch stays on the head.
        m_cc.transform.Rotate(Vector3.up, RotateSpeed.x * Time.deltaTime * m_pc.回転速度);

        // Runs after the move, so input that stops lets turning coast to a halt at the 減衰 rate.
        RotateSpeed = Vector2.Lerp(RotateSpeed, Vector2.zero, Time.deltaTime * m_pc.減衰);
    }
}
