/*
 * Base for the control modes. It keeps the character controller, head transform and axis map given
 * to the constructor, and every event method is an empty virtual. Subclasses override only what
 * they use: as shown, OnFrame(axis, Delta) takes axis input and OnFrame() applies per-frame
 * movement.
 */
using UnityEngine;
//==============================================================
//==============================================================
// Player移動モード
//==============================================================
//==============================================================
public class UA_PlayerControlModeBase
{
    protected Transform m_head;
    protected CharacterController m_cc;
    protected UA_AxisMap m_axismap;
    protected Transform m_platform;
    public UA_PlayerControlModeBase(
        CharacterController cc, 
        Transform head,
        UA_AxisMap axismap)
    {
        m_cc = cc;
        m_head = head;
        m_axismap = axismap;
    }

    public virtual void OnFrame(UA_INPUTAXIS axis, Vector2 Delta ){}
    public virtual void OnFrame() { }
    public virtual void OnAxisMove(UA_INPUTAXIS axis, Vector2 Delta ) { }
    public virtual void OnAxisDown(UA_INPUTAXIS axis, Vector2 pos) { }
    public virtual void OnAxisUp(UA_INPUTAXIS axis, Vector2 pos) { }

    /// <summary>
    /// Only stores the platform here; walk mode overrides this to also snapshot the pose.
    /// </summary>
    public virtual void SetPlatform(Transform platform)
    {
        m_platform = platform;
    }
}
