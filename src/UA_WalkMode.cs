/*
 * Walking control. Like flight mode, axis calls ease a move and turn velocity that OnFrame applies
 * and decays, but movement stays horizontal and gravity and moving-platform carry are added. Each
 * OnFrame moves, clamps pitch and yaws, then BeginPlatform applies how far the platform moved
 * since the last snapshot. The character then falls, and EndPlatform records the pose relative to
 * the platform. BeginPlatform clears the platform, so the carry continues only while SetPlatform
 * is called again.
 */
using UnityEngine;


// 歩行モード
public class UA_WalkMode : UA_PlayerControlModeBase
{
    UA_PlayerController m_pc;
    Vector3 m_localPlatformPoint;
    Vector3 m_globalPlatformPoint;
    Quaternion m_localPlatformRot;
    Quaternion m_globalPlatformRot;
    /// <summary>
    /// Grows by 9.8 per second of fall, so after 0.5 s airborne the character falls at 4.9 units
    /// per second.
    /// </summary>
    float m_FallVelocity = 0.0f;

    public UA_WalkMode(
        CharacterController cc,
        Transform head, 
        UA_AxisMap axismap)
        : base(cc, head, axismap)
    {
        m_pc = UA_GlobalPlayerInfo.Instance.m_pc;
    }
 
    Vector3 MoveSpeed;
    Vector2 RotateSpeed;
    public override void OnFrame(UA_INPUTAXIS axis, Vector2 Delta)
    {
        if (axis == m_axismap.m_LeftAxis)
        {
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(0, 0, Delta.y));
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
            // The middle axis only strafes, with no vertical component as in flight mode.
            Vector3 MoveTargetSpeed = m_cc.transform.TransformDirection(new Vector3(Delta.x, 0, 0));
            MoveSpeed = Vector3.Lerp(MoveSpeed, MoveTargetSpeed, Time.deltaTime * m_pc.加速);
        }
        else if (axis == m_axismap.m_RightAxis || axis == UA_INPUTAXIS.RIGHT_STICK)
        {
            RotateSpeed = Vector2.Lerp(RotateSpeed, new Vector2(Delta.x, Delta.y), Time.deltaTime * m_pc.加速);
        }
    }

    public override void OnFrame()
    {
        // Uses 歩行速度 instead of the flight speed; the fall is applied separately below.
        m_cc.Move(MoveSpeed * m_pc.歩行速度 * Time.deltaTime);
        MoveSpeed = Vector3.Lerp(MoveSpeed, Vector3.zero, Time.deltaTime * m_pc.減衰);

        // Same pitch bands as flight mode: 80–90 is turned back to 80 and 270–280 forward to 280.
        m_head.Rotate(-RotateSpeed.y * Time.deltaTime * m_pc.回転速度, 0, 0);
        if(m_head.rotation.eulerAngles.x > 80f)
        {
            if(m_head.rotation.eulerAngles.x < 90f)
            {
                m_head.Rotate(-(m_head.rotation.eulerAngles.x - 80.0f), 0, 0);
            }   
        }
        if (m_head.rotation.eulerAngles.x < 280f)
        {
            if(m_head.rotation.eulerAngles.x > 270f)
            {
                m_head.Rotate(-(m_head.rotation.eulerAngles.x- 280.0f), 0, 0);
            }
        }

        m_cc.transform.Rotate(Vector3.up, RotateSpeed.x * Time.deltaTime * m_pc.回転速度);

        RotateSpeed = Vector2.Lerp(RotateSpeed, Vector2.zero, Time.deltaTime * m_pc.減衰);

        BeginPlatform();
        m_FallVelocity += 9.8f * Time.deltaTime;
        // The fall is a separate Move so that its collision flags tell whether the floor was
        // reached.
        CollisionFlags Flags = m_cc.Move(new Vector3(0,-m_FallVelocity,0)*Time.deltaTime);

        // Any floor contact resets it, also in a frame that touches a side.
        if((Flags & CollisionFlags.Below) != 0)
        {
            m_FallVelocity = 0;
        }

        EndPlatform();
    }

    void BeginPlatform()
    {
        if (m_platform != null)
        {
            // The platform-local point saved last time, placed with the platform's current
            // transform. Example: a platform that slid 2 along x gives moveDelta (2, 0, 0).
            Vector3 newGlobalPlatformPoint = m_platform.TransformPoint(m_localPlatformPoint);
            Vector3 moveDelta = newGlobalPlatformPoint - m_globalPlatformPoint;
            if (moveDelta != Vector3.zero)
            {
                m_cc.Move(moveDelta);
            }

            Quaternion newGlobalPlatformRot = m_platform.rotation * m_localPlatformRot;
            // The platform's change in rotation since the snapshot is applied to the body, so the
            // character turns with it.
            Quaternion rotationDelta = newGlobalPlatformRot * Quaternion.Inverse(m_globalPlatformRot);
            m_cc.transform.rotation = (rotationDelta * m_cc.transform.rotation);
        }
        // Cleared each frame, so EndPlatform below records only if SetPlatform runs again after
        // this.
        m_platform = null;
    }
    void EndPlatform()
    {
        if (m_platform != null)
        {
            // Saves both the world and platform-local pose for the next BeginPlatform to diff
            // against.
            m_globalPlatformPoint = m_cc.transform.position;
            m_localPlatformPoint = m_platform.InverseTransformPoint(m_cc.transform.position);

            m_globalPlatformRot = m_cc.transform.rotation;
            m_localPlatformRot = Quaternion.Inverse(m_platform.rotation) * m_cc.transform.rotation;
        }
    }
    public override void SetPlatform(Transform platform)
    {
        m_platform = platform;
        // Snapshots right away, so the first carry delta is measured from this call and not from
        // an old platform's values.
        EndPlatform();
    }
}
