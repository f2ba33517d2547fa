/*
 * Turns per-frame polling of the mouse into events: movement, press and release for each of three
 * buttons, single and double clicks judged by timing, and wheel scrolls. Start attaches this
 * class's own handlers to every event, so each event has a listener when Update raises it without
 * a null check. The own handlers record press positions and reset the per-button delta fields.
 * While any touch is present, the button flags are cleared and no mouse events are raised.
 */
using UnityEngine;


public class UA_MouseEvents :MonoBehaviour {
	public event UA_MouseMoveEventHandler OnMouseMove; 
	public event UA_MouseButtonDownEventHandler OnMouseButtonDown;
	public event UA_MouseButtonUpEventHandler OnMouseButtonUp;
	public event UA_LeftMouseButtonDownEventHandler OnLeftMouseButtonDown; 
	public event UA_LeftMouseButtonUpEventHandler OnLeftMouseButtonUp;
	public event UA_LeftMouseButtonClickEventHandler OnLeftMouseButtonClick;
	public event UA_LeftMouseButtonDoubleClickEventHandler OnLeftMouseButtonDoubleClick;
	public event UA_RightMouseButtonDownEventHandler OnRightMouseButtonDown;
	public event UA_RightMouseButtonUpEventHandler OnRightMouseButtonUp;
	public event UA_RightMouseButtonClickEventHandler OnRightMouseButtonClick;
	public event UA_RightMouseButtonDoubleClickEventHandler OnRightMouseButtonDoubleClick;
	public event UA_MidMouseButtonDownEventHandler OnMidMouseButtonDown;
	public event UA_MidMouseButtonUpEventHandler OnMidMouseButtonUp;
	public event UA_MidMouseButtonClickEventHandler OnMidMouseButtonClick;
	public event UA_MidMouseButtonDoubleClickEventHandler OnMidMouseButtonDoubleClick;
	public event UA_MouseWheelEventHandler OnMouseWheel;

	/// <summary>
	/// Always reports false.
	/// </summary>
	public bool bHoverGUI{get{
			return false;
		}}

	/// <summary>
	/// Button states from the previous Update; MouseEventDispatcher compares them with the current
	/// states to find press and release edges.
	/// </summary>
	public bool bOnLBDown=false;
	public bool bOnRBDown=false;
	public bool bOnMBDown=false;
	/// <summary>
	/// Press time of each button, used to decide whether a release came soon enough to count as a
	/// click.
	/// </summary>
	float LastLBTime;
	float LastRBTime;
	float LastMBTime;
	/// <summary>
	/// Time of the last single click of each button, used to recognize a double click.
	/// </summary>
	float LastLBCTime;
	float LastRBCTime;
	float LastMBCTime;
	/// <summary>
	/// A release within SingleClickTime of its press is a click, and a click within DoubleClickTime
	/// of the previous single click is a double click instead. Example: press at 1.00 and release
	/// at 1.10 gives a click (0.10 &lt; 0.2) and records 1.10; press at 1.20 and release at 1.30
	/// gives 0.20 since that click, under 0.3, so a double click.
	/// </summary>
	public float SingleClickTime = 0.2f;
	public float DoubleClickTime = 0.3f;

	public Vector2 MousePos;
	public Vector2 LastMouseDownPosition;
	public Vector2 LeftMouseDownPosition;
	public Vector2 MiddleMouseDownPosition;
	public Vector2 RightMouseDownPosition;
	/// <summary>
	/// Reset to zero when the mouse moves with no button held and when a button is released while
	/// this button is up.
	/// </summary>
	public Vector2 LeftDeltaMousePosition;
	public Vector2 MiddleDeltaMousePosition;
	public Vector2 RightDeltaMousePosition;

	bool bShiftDown;
	Vector2 ShiftDownPosition;
	Vector2 ShiftAccum;
	bool bCtrlDown;
	Vector2 CtrlDownPosition;
	Vector2 CtrlAccum;
	/// <summary>
	/// Read each Update while button events are enabled; any nonzero value raises OnMouseWheel.
	/// </summary>
	public float MouseWheelDelta;
	private float MouseSensitivity=5.5f;

	/// <summary>
	/// When false, only movement events are raised, and the button flags and wheel value stop
	/// updating.
	/// </summary>
	public bool bEnableButtonEvents=true;

	void Start(){
		OnMouseMove += new UA_MouseMoveEventHandler (UUMouseInput_OnMouseMove);
		OnMouseButtonDown += new UA_MouseButtonDownEventHandler(UUMouseInput_OnMouseButtonDown);
		OnMouseButtonUp += new UA_MouseButtonUpEventHandler(UUMouseInput_OnMouseButtonUp);
		OnLeftMouseButtonDown += new UA_LeftMouseButtonDownEventHandler (UUMouseInput_OnLeftMouseButtonDown);
		OnLeftMouseButtonUp += new UA_LeftMouseButtonUpEventHandler (UUMouseInput_OnLeftMouseButtonUp);
		OnLeftMouseButtonClick += new UA_LeftMouseButtonClickEventHandler (UUMouseInput_OnLeftMouseButtonClick);
		OnLeftMouseButtonDoubleClick += new UA_LeftMouseButtonDoubleClickEventHandler (UUMouseInput_OnLeftMouseButtonDoubleClick);
		OnRightMouseButtonDown += new UA_RightMouseButtonDownEventHandler (UUMouseInput_OnRightMouseButtonDown);
		OnRightMouseButtonUp += new UA_RightMouseButtonUpEventHandler (UUMouseInput_OnRightMouseButtonUp);
		OnRightMouseButtonClick += new UA_RightMouseButtonClickEventHandler (UUMouseInput_OnRightMouseButtonClick);
		OnRightMouseButtonDoubleClick += new UA_RightMouseButtonDoubleClickEventHandler (UUMouseInput_OnRightMouseButtonDoubleClick);
		OnMidMouseButtonDown += new UA_MidMouseButtonDownEventHandler (UUMouseInput_OnMidMouseButtonDown);
		OnMidMouseButtonUp += new UA_MidMouseButtonUpEventHandler (UUMouseInput_OnMidMouseButtonUp);
		OnMidMouseButtonClick += new UA_MidMouseButtonClickEventHandler (UUMouseInput_OnMidMouseButtonClick);
		OnMidMouseButtonDoubleClick += new UA_MidMouseButtonDoubleClickEventHandler (UUMouseInput_OnMidMouseButtonDoubleClick);
		OnMouseWheel += new UA_MouseWheelEventHandler (UUMouseInput_OnMouseWheel);
}

	// Update is called once per frame
	void Update () {
		// If a button is still held when touches end, the next frame sees it as a fresh press.
		if (Input.touchCount > 0) {
			bOnLBDown=false;
			bOnRBDown=false;
			bOnMBDown=false;
		} else {
			MouseEventDispatcher();
		}
	}

	void MouseEventDispatcher() {
		// The move event fires before MousePos is updated, so handlers still find the previous
		// position in MousePos.
		if (MousePos.x != Input.mousePosition.x ||	MousePos.y != Input.mousePosition.y)
		{
			OnMouseMove();
		}
		MousePos.x = Input.mousePosition.x;
		MousePos.y = Input.mousePosition.y;
		if (bEnableButtonEvents) {
						/********************************left****************************** */
						bool bOldLBDown = bOnLBDown;
						bool bOldRBDown = bOnRBDown;
						bool bOldMBDown = bOnMBDown;
						// All three buttons are read before any event fires, so every handler sees
						// the current state of each button.
						bOnLBDown = Input.GetMouseButton (0);
						bOnRBDown = Input.GetMouseButton (1);
						bOnMBDown = Input.GetMouseButton (2);
						if (bOnLBDown != bOldLBDown) {
								// Events fire only when the state changed since last frame, the
								// generic event before the button-specific one.
								if (bOnLBDown) {
										LastLBTime = Time.time;
										OnMouseButtonDown ();
										OnLeftMouseButtonDown ();
								} else {
										OnMouseButtonUp ();
										OnLeftMouseButtonUp ();
										if (Time.time - LastLBTime < SingleClickTime) {
												// A double click raises only the double-click event
												// and keeps the last click time, so a further quick
												// click is still measured from the earlier single
												// click.
												if (Time.time - LastLBCTime < DoubleClickTime) {
														OnLeftMouseButtonDoubleClick ();
												} else {
														LastLBCTime = Time.time;
														OnLeftMouseButtonClick ();
												}
										}
								}
						}
						/********************************right****************************** */
						if (bOnRBDown != bOldRBDown) {
								// The right and middle buttons follow the same edge and timing
								// rules as the left, each with its own timestamps.
								if (bOnRBDown) {
										LastRBTime = Time.time;
										OnMouseButtonDown ();
										OnRightMouseButtonDown ();
								} else {
										OnMouseButtonUp ();
										OnRightMouseButtonUp ();
										if (Time.time - LastRBTime < SingleClickTime) {
												if (Time.time - LastRBCTime < DoubleClickTime) {
														OnRightMouseButtonDoubleClick ();
												} else {
														LastRBCTime = Time.time;
														OnRightMouseButtonClick ();
												}
										}
								}
						}
						/********************************mid****************************** */
						if (bOnMBDown != bOldMBDown) {
								if (bOnMBDown) {
										LastMBTime = Time.time;
										OnMouseButtonDown ();
										OnMidMouseButtonDown ();
								} else {
										OnMouseButtonUp ();
										OnMidMouseButtonUp ();
										if (Time.time - LastMBTime < SingleClickTime) {
												if (Time.time - LastMBCTime < DoubleClickTime) {
														OnMidMouseButtonDoubleClick ();
												} else {
														LastMBCTime = Time.time;
														OnMidMouseButtonClick ();
												}
										}
								}
						}
						/********************************wheel****************************** */
						MouseWheelDelta = Input.GetAxis ("Mouse ScrollWheel");
						if (MouseWheelDelta != 0) {
								OnMouseWheel ();
						}
				}
		}

	void UUMouseInput_OnMouseMove(){
		// With a button held the current position is read but nothing is stored; with none held,
		// all three delta fields go to zero.
		if (bOnLBDown || bOnRBDown || bOnMBDown) {
			Vector2 MousePosition;
			MousePosition = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);

		}else{
			LeftDeltaMousePosition=Vector2.zero;
			MiddleDeltaMousePosition=Vector2.zero;
			RightDeltaMousePosition=Vector2.zero;
		}
	}

	/// <summary>
	/// Runs for every press before the button-specific handler, so LastMouseDownPosition holds the
	/// position of whichever button went down last.
	/// </summary>
	void UUMouseInput_OnMouseButtonDown(){
		LastMouseDownPosition.x = Input.mousePosition.x;
		LastMouseDownPosition.y = Input.mousePosition.y;
	}
	void UUMouseInput_OnMouseButtonUp(){
		// The flags are already updated for this frame, so the delta of every button not currently
		// held is cleared, not only that of the released one.
		if (!bOnLBDown) {
						LeftDeltaMousePosition = Vector2.zero;
				}

		if (!bOnMBDown) {
			MiddleDeltaMousePosition=Vector2.zero;
		}

		if (!bOnRBDown) {
			RightDeltaMousePosition=Vector2.zero;
		}
	}


	void UUMouseInput_OnLeftMouseButtonDoubleClick(){
		
	}
	void UUMouseInput_OnLeftMouseButtonClick(){


		
	}
	void UUMouseInput_OnLeftMouseButtonUp(){
	}
	/// <summary>
	/// Stores the screen position of the left press; the middle and right handlers do the same for
	/// their own buttons.
	/// </summary>
	void UUMouseInput_OnLeftMouseButtonDown(){
		LeftMouseDownPosition.x = Input.mousePosition.x;
		LeftMouseDownPosition.y = Input.mousePosition.y;
	}


	void UUMouseInput_OnMidMouseButtonDoubleClick(){
		
	}
	void UUMouseInput_OnMidMouseButtonClick(){


	
	}
	void UUMouseInput_OnMidMouseButtonUp(){
	}
	void UUMouseInput_OnMidMouseButtonDown(){
		MiddleMouseDownPosition.x = Input.mousePosition.x;
		MiddleMouseDownPosition.y = Input.mousePosition.y;
	}

	void UUMouseInput_OnRightMouseButtonDoubleClick(){
		
	}
	void UUMouseInput_OnRightMouseButtonClick(){


		
	}
	void UUMouseInput_OnRightMouseButtonUp(){
	}
	void UUMouseInput_OnRightMouseButtonDown(){
		RightMouseDownPosition.x = Input.mousePosition.x;
		RightMouseDownPosition.y = Input.mousePosition.y;
	}
	/// <summary>
	/// Takes no action; the scroll amount stays available in MouseWheelDelta for other subscribers.
	/// </summary>
	void UUMouseInput_OnMouseWheel(){


	}
}
