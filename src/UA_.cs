/// <summary>
/// These are the player control modes. LANRIVEL_ViewPoint.DefaultModeCode groups FLY and ORBIT together
/// and has no GOD entry.
/// </summary>
public enum UA_PLAYERCONTROLMODE{
		WALK,
		FLY,
		ORBIT,
		GOD
}

/// <summary>
/// These are input axis sources: the three mouse buttons, two sticks, and LR.
/// </summary>
public enum UA_INPUTAXIS{
		LEFT,
		MIDDLE,
		RIGHT,
		LEFT_STICK,
		RIGHT_STICK,
		LR
}

/// <summary>
/// Mouse button indices, in the order Input.GetMouseButton takes them.
/// </summary>
public enum MouseButton{
		LEFT,
		RIGHT,
		MIDDLE
}


// マウス左ボタンがクリックされた時に発生するイベントを処理するリスナのデリゲートを定義する
public delegate void UA_LeftMouseButtonClickEventHandler();
/// <summary>
/// All of these handlers take no arguments, so listeners must read any position or wheel delta from
/// input themselves.
/// </summary>
public delegate void UA_LeftMouseButtonDoubleClickEventHandler();
public delegate void UA_LeftMouseButtonDownEventHandler();
public delegate void UA_LeftMouseButtonUpEventHandler();
public delegate void UA_MidMouseButtonClickEventHandler();
public delegate void UA_MidMouseButtonDoubleClickEventHandler();
public delegate void UA_MidMouseButtonDownEventHandler();
public delegate void UA_MidMouseButtonUpEventHandler();
public delegate void UA_MouseButtonDownEventHandler();
public delegate void UA_MouseButtonUpEventHandler();
public delegate void UA_MouseMoveEventHandler();
public delegate void UA_MouseWheelEventHandler();
public delegate void UA_RightMouseButtonClickEventHandler();
public delegate void UA_RightMouseButtonDoubleClickEventHandler();
public delegate void UA_RightMouseButtonDownEventHandler();
public delegate void UA_RightMouseButtonUpEventHandler();
