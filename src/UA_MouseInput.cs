/*
 * Mouse input source. Each Update reads the cursor and buttons 0–2, then compares the buttons with
 * the previous frame to find presses and releases. A press records the drag origin and whether the
 * cursor was outside any UI element. GetAxis reports a button axis as held only if that press
 * began outside UI. GetAxisValue returns the drag from the press point as a fraction of screen
 * size, and returns it for whichever axis is asked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//==============================================
//==============================================
// マウスコントロール
//==============================================
//==============================================
public class UA_MouseInput : UA_InputModeBase
{
    public UA_MouseInput():base()
    {
        // Three slots, one per button index passed to Input.GetMouseButton.
        m_currentButtons = new bool[3];
        m_oldButtons = new bool[3];
        m_NotOverGUI = new bool[3];
    }

	// Update is called once per frame
	public override void Update () 
    {
        m_CurrentPos = Input.mousePosition;

        int buttonNum = 3;
        for(int i = 0; i < buttonNum; ++i)
        {
            m_currentButtons[i] = Input.GetMouseButton(i);
        }

        for (int i = 0; i < buttonNum; ++i)
        {
             // A state change from the last frame is an edge: true means just pressed, false means
             // just released.
             if(m_oldButtons[i] != m_currentButtons[i])
             {
                  if (m_currentButtons[i] == true)
                  {
                      ButtonDown(i);
                  }
                  else
                  {
                      ButtonUp(i);
                  }
             }
        }

        // Copied only after edge detection, so the next frame compares against this frame's
        // states.
        for (int i = 0; i < buttonNum; ++i)
        {
            m_oldButtons[i] = m_currentButtons[i];
        }
	}

    public override bool GetAxis(UA_INPUTAXIS axis)
    {
        switch (axis)
        {
            case UA_INPUTAXIS.LEFT:     return (m_currentButtons[(int)MouseButton.LEFT] && m_NotOverGUI[(int)MouseButton.LEFT]);
            case UA_INPUTAXIS.RIGHT:    return (m_currentButtons[(int)MouseButton.RIGHT] && m_NotOverGUI[(int)MouseButton.RIGHT]);
            case UA_INPUTAXIS.MIDDLE:   return (m_currentButtons[(int)MouseButton.MIDDLE] && m_NotOverGUI[(int)MouseButton.MIDDLE]);

            // The mouse never supplies stick or LR axes, so these are left to other input sources.
            case UA_INPUTAXIS.LEFT_STICK:  return false;
            case UA_INPUTAXIS.RIGHT_STICK: return false;
            case UA_INPUTAXIS.LR:          return false;
        }
        return false;
    }

    public override Vector2 GetAxisValue( UA_INPUTAXIS axis )
    {
        // Example: a 192 px drag right on a 1920-wide screen gives x = 0.1, and the value is the
        // same whichever axis is passed.
        return new Vector2(m_Delta.x / Screen.width, m_Delta.y / Screen.height);
    }

    bool[] m_currentButtons;
    bool[] m_NotOverGUI;
    bool[] m_oldButtons;
    Vector2 m_ButtonDownPos;
    Vector2 m_CurrentPos;

    Vector2 m_Delta
    {
        get
        {
            return m_CurrentPos - m_ButtonDownPos;
        }
    }

    void ButtonUp(int b)
    {
        // On release of the last held button the origin moves to the cursor, so drag reads zero;
        // a button still held keeps its drag.
        if (System.Array.IndexOf(m_currentButtons, true) < 0)
        {
            m_ButtonDownPos = Input.mousePosition;
        }
    }

    void ButtonDown(int b)
    {
        m_ButtonDownPos = Input.mousePosition;
        m_CurrentPos = Input.mousePosition;

        // The UI test happens once at press, so a drag that starts over UI stays ignored even
        // after the cursor leaves it; EventSystem.current must exist.
        m_NotOverGUI[b] = !EventSystem.current.IsPointerOverGameObject();
    }
}
