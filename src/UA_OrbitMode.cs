/*
 * Mouse-driven orbit camera. A left drag pans the body over the horizontal plane, the wheel
 * dollies toward the view point, and a right or middle drag orbits around the center point
 * supplied by UA_CenterDistanceEffect. The parameterless OnFrame detects presses itself through
 * Input and snapshots the pose at each press. For one second after the last activity, it eases
 * position toward TargetPosition and rotation toward TargetRotation, rebuilding the orbit from the
 * snapshot every frame. Once a second passes with no input, both targets reset to the current
 * pose.
 */
using UnityEngine;

// 周回モード
public class UA_OrbitMode : UA_PlayerControlModeBase
{
    UA_PlayerController m_pc;
    UA_CenterDistanceEffect centerDistance;
    public UA_OrbitMode(
        CharacterController cc,
        Transform head, 
        UA_AxisMap axismap)
        : base(cc, head, axismap)
    {
        m_pc = UA_GlobalPlayerInfo.Instance.m_pc;

        // The head object must carry both UA_CenterDistanceEffect and Camera; the orbit math reads
        // the distance, the center and the field of view from them.
        centerDistance = m_head.GetComponent<UA_CenterDistanceEffect>();
        cam = m_head.GetComponent<Camera>();
        TargetPosition = m_cc.transform.position;
        TargetRotation = Vector3.zero;
        CurrentRotation = Vector3.zero;
    }

    Vector3 MoveSpeed;
    Vector2 RotateSpeed;
    Vector3 OldPosition;
    Vector3 OldViewPoint;
    Quaternion OldBodyRotation;
    Quaternion OldHeadRotation;
    Vector3 TargetPosition;
    Vector3 CurrentRotation;
    Vector3 TargetRotation;

    Vector3 MousePos;
    float WheelSpeed;
    Camera cam;

    bool OnLeftMouseDown = false;
    bool OnRMMouseDown = false;
    /// <summary>
    /// Starting far in the past keeps easing off until the first input.
    /// </summary>
    float LastMouseDownTime = -9999f;

    public override void OnFrame(UA_INPUTAXIS axis, Vector2 Delta)
    {
        if (axis == UA_INPUTAXIS.LEFT)
        {
            float CenterDistance = centerDistance.CenterDistance;

            Vector3 TmpRight = m_head.right;
            Vector3 TmpFront = m_head.forward;
            TmpFront.y = 0;
            TmpFront.Normalize();
            // The pan is absolute from the press-time position and uses a level forward axis with
            // y zeroed. Example: with CenterDistance 10 and Delta.y 0.1, the target is 1 unit
            // behind OldPosition.
            TargetPosition = OldPosition - CenterDistance * TmpFront * Delta.y - CenterDistance * TmpRight * Delta.x;
            LastMouseDownTime = Time.time;
        }

        if (axis == UA_INPUTAXIS.MIDDLE || axis == UA_INPUTAXIS.RIGHT)
        {
            // The drag sets the target angle directly, not by adding to it, so the angle follows
            // the total drag since the press.
            TargetRotation.y = Delta.x * m_pc.回転速度;
            TargetRotation.x = -Delta.y * m_pc.回転速度;
            LastMouseDownTime = Time.time;
        }

        // Clears the head's local yaw and roll, leaving only pitch, so all yaw lives on the body.
        m_head.localRotation = Quaternion.Euler(m_head.localRotation.eulerAngles.x, 0, 0);
    }

    public override void OnFrame()
    {
        if (Input.GetMouseButton(0) && !OnLeftMouseDown)
        {
            centerDistance.UpdateDistance();
            OnLeftMouseDown = true;
            OldPosition = m_pc.transform.position;

            CurrentRotation = Vector3.zero;
            TargetRotation = Vector3.zero;

            TargetPosition = m_cc.transform.position;
            // Set to zero rather than Time.time, so once play has passed one second, easing stays
            // off until a LEFT drag call stamps the time.
            LastMouseDownTime = 0.0f;
        }

        float Wheel = Input.GetAxis("Mouse ScrollWheel");
        if (Wheel != 0.0 || Mathf.Abs(WheelSpeed) > 0.01f)
        {
            WheelSpeed += (Wheel * Time.deltaTime * 20.0f);
            // Keeps WheelSpeed within -1..1 while keeping its sign, and the block keeps running
            // while it decays above 0.01 after the wheel stops.
            WheelSpeed = Mathf.Sign(WheelSpeed) * Mathf.Clamp01(Mathf.Abs(WheelSpeed));

            centerDistance.UpdateDistance();

            OldPosition = m_pc.transform.position;
            OldViewPoint = OldPosition + m_head.forward * centerDistance.CenterDistance;

            // Example: with distance 10 and WheelSpeed 0.25, the target sits 5 units short of the
            // view point, which is 5 units forward; 0.5 reaches the view point itself.
            TargetPosition = OldViewPoint - m_head.forward * centerDistance.CenterDistance * (1 - WheelSpeed * 2.0f);

            CurrentRotation = Vector3.zero;
            TargetRotation = Vector3.zero;
            LastMouseDownTime = Time.time;

            WheelSpeed = Mathf.Lerp(WheelSpeed, 0, 10f * Time.deltaTime);
        }

        // On a right or middle press, snapshots the body and head rotation, the position, the view
        // point and the cursor, which the orbit is rebuilt from each frame.
        if (Input.GetMouseButton(2) || Input.GetMouseButton(1))
        {
            if (!OnRMMouseDown)
            {
                centerDistance.UpdateDistance();
                OnRMMouseDown = true;
                OldBodyRotation = m_pc.transform.rotation;
                OldHeadRotation = m_head.rotation;

                CurrentRotation = Vector3.zero;
                TargetRotation = Vector3.zero;

                OldPosition = m_pc.transform.position;
                OldViewPoint = OldPosition + m_head.forward * centerDistance.CenterDistance;
                LastMouseDownTime = Time.time;

                MousePos = Input.mousePosition;
            }
        }

        if (!Input.GetMouseButton(0))
        {
            OnLeftMouseDown = false;
        }
        if(!Input.GetMouseButton(1) && !Input.GetMouseButton(2))
        {
            OnRMMouseDown = false;
        }

        // Easing runs only within one second of the last input.
        if (Time.time - LastMouseDownTime < 1.0f)
        {
            if ((m_cc.transform.position - TargetPosition).magnitude > 0.001f)
            {
                m_cc.transform.position = Vector3.Lerp(m_cc.transform.position, TargetPosition, 10f * Time.deltaTime);
            }

            // The rotation step runs until CurrentRotation is within 0.05 of the target.
            if ((TargetRotation - CurrentRotation).magnitude > 0.05f)
            {
                CurrentRotation = Vector3.Lerp(CurrentRotation, TargetRotation, 10f * Time.deltaTime);

                // Restoring the press-time pose makes the rotation below absolute from the
                // snapshot instead of piling up frame after frame.
                m_pc.transform.rotation = OldBodyRotation;
                m_head.rotation = OldHeadRotation;
                m_pc.transform.position = OldPosition;

                Vector3 HeadLocalPos = m_head.localPosition;
                float NowAngle = m_head.rotation.eulerAngles.x;

                // Maps Euler pitch to -90..90 and then to 0..180. Example: 350 (10 degrees up)
                // gives -10 and then 80.
                if (NowAngle > 90.0f) NowAngle -= 360.0f;

                NowAngle += 90;

                float Zen = -CurrentRotation.x + NowAngle;

                // Keeps Zen within 10..170 by shifting both angles. Example: NowAngle 80 with
                // CurrentRotation.x 75 gives Zen 5, so x drops to 70 and Zen becomes 10.
                if (Zen < 10.0f)
                {
                    CurrentRotation.x -= (10f - Zen);
                    TargetRotation.x = CurrentRotation.x;
                }
                if (Zen > 170.0f)
                {
                    CurrentRotation.x += (Zen - 170.0f);
                    TargetRotation.x = CurrentRotation.x;
                }
                m_head.Rotate(-CurrentRotation.x, 0, 0);
                m_cc.transform.Rotate(Vector3.up, CurrentRotation.y);

                // Places the head so that it faces CenterPosition from CenterDistance away, then
                // offsets by the head's local position to get the body position.
                Vector3 OldPivPoint = centerDistance.CenterPosition - m_head.forward * centerDistance.CenterDistance;

                m_cc.transform.position = OldPivPoint;
                m_cc.transform.position -= HeadLocalPos;

                float Distance = centerDistance.CenterDistance;
                // Zure is the press cursor's offset from screen center as a screen fraction, and
                // Height is the frustum height at that distance. Example: with fov 60 and distance
                // 10, Height is about 11.55.
                Vector3 Zure = new Vector3((0.5f - MousePos.x / Screen.width), (0.5f - MousePos.y / Screen.height), 0.0f);
                float Height = Distance * Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f) * 2.0f;

                float Width = Height * cam.aspect;
                m_cc.transform.position += (Zure.x * Width * m_head.right + Zure.y * Height * m_head.up);

                // Updating the target keeps the position easing from pulling the camera back off
                // the orbit.
                TargetPosition = m_cc.transform.position;
            }
        }
        else
        {
            // When idle, the targets follow the current pose so the next input starts from it.
            TargetPosition = m_pc.transform.position;
            TargetRotation = Vector3.zero;
            CurrentRotation = Vector3.zero;
        }
    }
}
