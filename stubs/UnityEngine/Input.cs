// Stand-in for the engine's input devices and immediate GUI (Input, KeyCode, Event, GUI), not the
// engine: the host class sets the mouse, keys and axes; GUI text of the frame is recorded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
	}

	public static class Input
	{
		internal static Vector3 s_MousePosition;
		internal static bool[] s_Buttons = new bool[3], s_PrevButtons = new bool[3], s_FrameButtons = new bool[3];
		internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>(), s_FrameKeys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		internal static int s_TouchCount;

		internal static void Reset()
		{
			s_MousePosition = Vector3.zero;
			s_Buttons = new bool[3]; s_PrevButtons = new bool[3]; s_FrameButtons = new bool[3];
			s_Keys.Clear(); s_PrevKeys.Clear(); s_FrameKeys.Clear();
			s_Axes.Clear();
			s_TouchCount = 0;
		}
		/// <summary>Takes the state the host set for this frame; edges compare it with the last frame.</summary>
		internal static void BeginFrame()
		{
			s_PrevButtons = s_FrameButtons;
			s_FrameButtons = (bool[])s_Buttons.Clone();
			s_PrevKeys = s_FrameKeys;
			s_FrameKeys = new HashSet<KeyCode>(s_Keys);
		}
		internal static IEnumerable<KeyCode> KeysDown { get { return s_FrameKeys.Where(k => !s_PrevKeys.Contains(k)).ToList(); } }

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static int touchCount { get { return s_TouchCount; } }
		public static bool GetMouseButton(int button) { return s_FrameButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return s_FrameButtons[button] && !s_PrevButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !s_FrameButtons[button] && s_PrevButtons[button]; }
		public static bool GetKey(KeyCode key) { return s_FrameKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_FrameKeys.Contains(key) && s_PrevKeys.Contains(key); }
		/// <summary>A named axis (for example "Horizontal" or "Mouse ScrollWheel"); 0 until the host sets it.</summary>
		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0; }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public bool alt;
		public static Event current { get; internal set; }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		internal static List<string> s_Texts = new List<string>();
		/// <summary>Text is drawn, and so recorded, in the repaint pass only.</summary>
		public static void Label(Rect position, string text) { if (Event.current != null && Event.current.type == EventType.Repaint) s_Texts.Add(text); }
		public static void Box(Rect position, string text) { Label(position, text); }
	}
}
