/*
 * Reads stick and trigger values from named axes in the input manager and reports them through the
 * input mode interface.
 */
using UnityEngine;

public class UA_GamepadInput : UA_InputModeBase {

	// Update is called once per frame
	public override void Update () {

	}

	/// <summary>
	/// True when either axis of the chosen pair is off zero; any other axis value gives false.
	/// </summary>
	public override bool GetAxis (UA_INPUTAXIS axis) {
		if(axis==UA_INPUTAXIS.LEFT_STICK){
			return (Input.GetAxis("Vertical")!=0 || Input.GetAxis("Horizontal")!=0);
		}
		if(axis==UA_INPUTAXIS.RIGHT_STICK){
			return (Input.GetAxis("Vertical2")!=0 || Input.GetAxis("Horizontal2")!=0);
		}
		if(axis==UA_INPUTAXIS.LR){
			return (Input.GetAxis("LTrigger")!=0 || Input.GetAxis("RTrigger")!=0);
		}



		return false;
	}

	public override Vector2 GetAxisValue (UA_INPUTAXIS axis) {
		Vector2 ret= Vector2.zero;
		if(axis==UA_INPUTAXIS.LEFT_STICK){
			ret.y = Input.GetAxis("Vertical");
			ret.x = Input.GetAxis("Horizontal");
		}
		if(axis==UA_INPUTAXIS.RIGHT_STICK){
			ret.y=Input.GetAxis("Vertical2");
			ret.x = Input.GetAxis("Horizontal2");
		}
		// For the triggers, x carries the left trigger and y the right one; axes not matched here
		// return zero.
		if(axis==UA_INPUTAXIS.LR){
			ret.x=Input.GetAxis("LTrigger");
			ret.y=Input.GetAxis("RTrigger");
		}
		
		
		return ret;
	}
}
