/*
 * Defines a base input mode whose virtual queries report no input, and a mapping of three axis
 * slots that defaults right and middle.
 */
using UnityEngine;

public class UA_AxisMap{
	public UA_INPUTAXIS m_LeftAxis;
	public UA_INPUTAXIS m_RightAxis=UA_INPUTAXIS.RIGHT;
	public UA_INPUTAXIS m_MiddleAxis=UA_INPUTAXIS.MIDDLE;
	public UA_AxisMap(){
		
	}
	/// <summary>
	/// The argument order is left, middle, right.
	/// </summary>
	public UA_AxisMap(UA_INPUTAXIS left, UA_INPUTAXIS middle, UA_INPUTAXIS right){
		m_LeftAxis=left;
		m_RightAxis=right;
		m_MiddleAxis=middle;
	}
}

public class UA_InputModeBase {
	public UA_InputModeBase(){
		
	}
	public virtual void Update(){
		
	}    
    
	public virtual bool GetAxis(UA_INPUTAXIS axis){
		return false;
	}
    public virtual Vector2 GetAxisValue(UA_INPUTAXIS axis)
    {
        return Vector2.zero;
    }
}
