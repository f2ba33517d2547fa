/*
 * Holds one input axis, whether it is active this frame, and its value.
 */
using UnityEngine;

public class UA_AxisInfo
{
    public UA_INPUTAXIS m_Axis;
    public bool m_EnableAxis = false;
    public Vector2 m_AxisValue = Vector2.zero;
}
