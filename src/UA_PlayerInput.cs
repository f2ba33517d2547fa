/*
 * Gathers input each frame. Start builds one UA_AxisInfo per UA_INPUTAXIS value and adds the mouse
 * and gamepad sources that are enabled. Update clears every axis, then lets each source update and
 * marks the axes it reports as held, along with their values. Sources later in the list overwrite
 * earlier ones, so the gamepad's value wins when both report the same axis.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(UA_PlayerController))]
public class UA_PlayerInput : MonoBehaviour
{
    public bool	マウス操作 = true;
    public bool ゲームパッド操作 = true;
    List<UA_InputModeBase> m_Input;
    public List<UA_AxisInfo> m_AxisInfo;
    	
	void Start () 
    {
        // m_AxisInfo is null until Start runs.
        m_AxisInfo = new List<UA_AxisInfo>();

        foreach(UA_INPUTAXIS axis in Enum.GetValues(typeof(UA_INPUTAXIS)))
        {
            UA_AxisInfo ai = new UA_AxisInfo();
            ai.m_Axis = axis;
            m_AxisInfo.Add(ai);
        }

        m_Input = new List<UA_InputModeBase>();
        if (マウス操作)
        {
            m_Input.Add(new UA_MouseInput());
        }

        if(ゲームパッド操作)
        {
            m_Input.Add(new UA_GamepadInput());
        }
    }

    // Update is called once per frame
    void Update () 
    {
        foreach (UA_AxisInfo axisinfo in m_AxisInfo)
        {
            // Cleared every frame so that released axes read as disabled with a zero value.
            axisinfo.m_EnableAxis = false;
            axisinfo.m_AxisValue = Vector2.zero;
        }

	    foreach(UA_InputModeBase input in m_Input)
        {
            input.Update();
            foreach (UA_AxisInfo axisinfo in m_AxisInfo)
            {
                if(input.GetAxis(axisinfo.m_Axis))
                {
                    axisinfo.m_EnableAxis = true;
                    axisinfo.m_AxisValue = input.GetAxisValue(axisinfo.m_Axis);
                }
            }
        }
	}
}
