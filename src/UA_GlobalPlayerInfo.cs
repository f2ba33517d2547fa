/*
 * Singleton sharing the player controller and head transform with the control modes.
 */
using UnityEngine;

public class UA_GlobalPlayerInfo : UA_Singleton<UA_GlobalPlayerInfo>
{
    public UA_PlayerController m_pc;
    public Transform m_HeadTransform;
}
