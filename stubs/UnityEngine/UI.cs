// Stand-in for the engine's UI, event and scene-management namespaces (UnityEvent, Button, Slider,
// InputField, Text, Image, RawImage, EventSystem), not the engine: values and events behave, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> m_Calls = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke() { foreach (UnityAction a in m_Calls.ToArray()) a(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_Calls.ToArray()) a(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_Current;
		internal static bool s_PointerOverUI;
		public static EventSystem current
		{
			get
			{
				// This stub makes an EventSystem on first use, so the getter never returns null;
				// Unity returns null when no EventSystem is active.
				if (s_Current == null) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
		}
		/// <summary>Whether the pointer is over the interface, as the host class sets it.</summary>
		public bool IsPointerOverGameObject() { return s_PointerOverUI; }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scenes are built in code here; the namespace is what the scripts name.</summary>
	public static class SceneManager { }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { }
	public class RawImage : Graphic { public Texture texture; }

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		/// <summary>
		/// These are plain fields in this stub, so changing minValue or maxValue does not re-clamp
		/// the current value. In Unity, changing either one clamps the value again.
		/// </summary>
		public float minValue;
		public float maxValue = 1f;
		float m_Value;
		/// <summary>Clamped to minValue..maxValue; listeners hear only a change.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChange = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (v == m_Text) return;
				m_Text = v;
				onValueChange.Invoke(v);
			}
		}
	}
}
