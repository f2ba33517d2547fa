// The stand-in's host class and scene bookkeeping: the part of the engine that loads a scene, calls the
// scripts' messages frame by frame and feeds the device stand-ins. Not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace UnityEngine
{
	internal static class Scene
	{
		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<Object> DestroyQueue = new List<Object>();
		internal static List<Coroutine> Coroutines = new List<Coroutine>();
		internal static bool Running;
		static Dictionary<Tuple<Type, string, int>, MethodInfo> s_Methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();

		internal static IEnumerable<Object> FindAll(Type t)
		{
			foreach (GameObject go in Objects.ToList())
			{
				if (!go.activeInHierarchy) continue;
				if (t.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToList())
					if (t.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
			}
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			return Objects.ToList().SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>Script messages are methods of any access, found by name on the most derived type first.</summary>
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, argc);
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return s_Methods[key] = m;
		}
		internal static bool Has(Component c, string name, int argc) { return FindMethod(c.GetType(), name, argc) != null; }
		internal static void Send(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return;
			// A message's exception is rethrown with its own stack trace and ends the frame. Unity
			// logs it and goes on with the other scripts.
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		internal static void SendToGameObject(GameObject go, string name, params object[] args)
		{
			foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToList())
				if (!mb.m_Destroyed) Send(mb, name, args);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.m_Awoken) return;
			mb.m_Awoken = true;
			Send(mb, "Awake");
			if (mb.enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Send(mb, "OnEnable");
			}
		}
		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (Running && mb != null && c.gameObject.activeInHierarchy) Wake(mb);
		}
		internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
		{
			return go.GetComponentsInChildren<MonoBehaviour>(false).ToList();
		}
		internal static void ActivationChanged(GameObject go, List<MonoBehaviour> before)
		{
			List<MonoBehaviour> after = ActiveBehaviours(go);
			foreach (MonoBehaviour mb in before.Except(after))
				if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
			if (!Running) return;
			foreach (MonoBehaviour mb in after.Except(before))
			{
				if (!mb.m_Awoken) Wake(mb);
				else EnabledChanged(mb);
			}
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_Awoken) return;
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.m_OnEnableCalled) { mb.m_OnEnableCalled = true; Send(mb, "OnEnable"); }
			else if (!mb.enabled && mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
		}

		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_Children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToList()) if (!(c is Transform)) DestroyNow(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.transform.m_Destroyed = true;
				go.m_Destroyed = true;
				Objects.Remove(go);
				return;
			}
			MonoBehaviour mb = o as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Send(mb, "OnDisable"); }
				if (mb.m_Awoken) Send(mb, "OnDestroy");
				Coroutines.RemoveAll(c => c.m_Owner == mb);
			}
			Component comp = o as Component;
			if (comp != null) comp.gameObject.m_Components.Remove(comp);
			o.m_Destroyed = true;
		}

		/// <summary>
		/// Copies a GameObject hierarchy with its components. Scripts keep their serialized fields and
		/// the engine's own components all their state; references into the copied hierarchy point at
		/// the copies, and every UnityEvent is a fresh one.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (source == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool running = Running;
			Running = false;
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.SetParent(null, false);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copy.transform.m_LocalPosition = position ?? source.transform.position;
			copy.transform.m_LocalRotation = rotation ?? source.transform.rotation;
			Running = running;
			if (running)
				foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>(false)) Wake(mb);
			return map[original];
		}
		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			map[source] = go;
			go.layer = source.layer;
			go.tag = source.tag;
			if (source.transform is RectTransform) go.AddComponent<RectTransform>();
			go.transform.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(go.transform);
			map[source.transform] = go.transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.m_GameObject = go;
				go.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.m_Children) CopyTree(child.gameObject, go.transform, map);
			go.SetActive(source.activeSelf);
			return go;
		}
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "m_Parent" || f.Name == "m_Children") continue;
					// Only public, writable fields that are not NonSerialized are copied. Unity
					// also copies private SerializeField fields and gives the copy its own lists,
					// arrays and serializable objects. Here, any value other than an engine
					// object, or an array or list of them, is shared by reference with the
					// original.
					bool serialized = t.Assembly == engine || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly);
					if (serialized) f.SetValue(to, Remap(f.GetValue(from), map));
				}
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (value is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(value.GetType());
			Array a = value as Array;
			if (a != null && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			System.Collections.IList l = value as System.Collections.IList;
			if (l != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
			{
				System.Collections.IList n = (System.Collections.IList)Activator.CreateInstance(value.GetType());
				foreach (object item in l) n.Add(Remap(item, map));
				return n;
			}
			return value;
		}
	}
}

namespace StandIn
{
	/// <summary>
	/// The stand-in's host: clears the scene, runs frames in the engine's order and sets the device
	/// stand-ins (mouse, keys, axes, screen, pointer-over-interface flag, data path).
	/// </summary>
	public static class Host
	{
		static float s_FixedAccumulator;
		static Collider s_PressedCollider;

		/// <summary>The Graphics.Blit calls of the last frame, in order.</summary>
		public static List<BlitRecord> Blits { get { return Graphics.s_Blits; } }
		/// <summary>The GUI.Label and GUI.Box texts of the last frame.</summary>
		public static List<string> GuiTexts { get { return GUI.s_Texts; } }
		/// <summary>Render textures taken with GetTemporary and not yet released.</summary>
		public static List<RenderTexture> Temporaries { get { return Graphics.s_Temporaries; } }
		public static bool QuitCalled { get { return Application.s_QuitCalled; } }

		static Host() { Clear(); }

		/// <summary>Drops every object and resets time, devices and the engine's global state.</summary>
		public static void Clear()
		{
			// Objects are only marked destroyed, and neither OnDisable nor OnDestroy is sent.
			// Unity sends both when it unloads a scene.
			foreach (GameObject go in Scene.Objects.ToList())
			{
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
				go.m_Destroyed = true;
			}
			Scene.Objects.Clear();
			Scene.DestroyQueue.Clear();
			Scene.Coroutines.Clear();
			Scene.Running = false;
			Time.deltaTime = Time.unscaledDeltaTime = Time.time = 0;
			Time.frameCount = 0;
			Time.fixedDeltaTime = 0.02f;
			Time.timeScale = 1;
			Time.captureFramerate = 0;
			s_FixedAccumulator = 0;
			s_PressedCollider = null;
			Input.Reset();
			SetScreen(1920, 1080);
			EventSystem.s_PointerOverUI = false;
			Application.dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "standin-data");
			Application.s_QuitCalled = false;
			Physics.Reset();
			Shader.Reset();
			RenderTexture.active = null;
			Graphics.s_Blits.Clear();
			Graphics.s_Temporaries.Clear();
			GUI.s_Texts.Clear();
			UnityEngine.Random.Reset();
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static Vector3 MousePosition { get { return Input.s_MousePosition; } set { Input.s_MousePosition = value; } }
		/// <summary>Button 0 left, 1 right, 2 middle; held until set again.</summary>
		public static void SetMouseButton(int button, bool down) { Input.s_Buttons[button] = down; }
		public static void SetKey(KeyCode key, bool down) { if (down) Input.s_Keys.Add(key); else Input.s_Keys.Remove(key); }
		public static void SetAxis(string name, float value) { Input.s_Axes[name] = value; }
		public static int TouchCount { get { return Input.s_TouchCount; } set { Input.s_TouchCount = value; } }
		public static bool PointerOverUI { get { return EventSystem.s_PointerOverUI; } set { EventSystem.s_PointerOverUI = value; } }
		public static string DataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)Math.Round(seconds / deltaTime);
			for (int i = 0; i < frames; i++) Frame(deltaTime);
		}

		/// <summary>
		/// One frame: pending Awake/OnEnable/Start, mouse-as-button, FixedUpdate with the physics step,
		/// Update, coroutines, animations, LateUpdate, cameras' OnRenderImage chains, OnGUI, destroys.
		/// </summary>
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Scene.Running = true;
			Time.frameCount++;
			Time.unscaledDeltaTime = Time.captureFramerate > 0 ? 1f / Time.captureFramerate : deltaTime;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			Graphics.s_Blits.Clear();
			GUI.s_Texts.Clear();

			StartPending();
			MouseAsButton();

			float frameDelta = Time.deltaTime;
			s_FixedAccumulator += frameDelta;
			// As many fixed steps run as the accumulated time holds. There is no cap like Unity's
			// Time.maximumDeltaTime, so one long frame can run many FixedUpdate calls in a row.
			while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Call("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			Call("Update");
			foreach (Coroutine c in Scene.Coroutines.ToList())
			{
				if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy) { Scene.Coroutines.Remove(c); continue; }
				if (c.m_LastFrame < Time.frameCount && Time.time >= c.m_ResumeTime) c.Step();
				if (c.m_Done) Scene.Coroutines.Remove(c);
			}
			foreach (Animation a in Object.FindObjectsOfType<Animation>()) if (a.enabled) a.Advance(Time.deltaTime);
			Call("LateUpdate");
			RenderCameras();
			// OnGUI gets only one KeyDown event per newly pressed key and one Repaint. Unity also
			// sends a Layout event before each event, as well as mouse and key-up events.
			List<Event> events = Input.KeysDown.Select(k => new Event { type = EventType.KeyDown, keyCode = k, alt = Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt) }).ToList();
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events)
			{
				Event.current = e;
				Call("OnGUI");
			}
			Event.current = null;

			foreach (Object o in Scene.DestroyQueue.ToList()) Scene.DestroyNow(o);
			Scene.DestroyQueue.Clear();
		}

		static void StartPending()
		{
			bool again = true;
			while (again)
			{
				again = false;
				foreach (MonoBehaviour mb in Scene.Behaviours())
					if (!mb.m_Awoken && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { Scene.Wake(mb); again = true; }
				foreach (MonoBehaviour mb in Scene.Behaviours())
					if (mb.m_Awoken && !mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
					{
						mb.m_Started = true;
						Scene.Send(mb, "Start");
						again = true;
					}
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour mb in Scene.Behaviours())
				if (mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Scene.Send(mb, message);
		}

		/// <summary>A press and release on the same collider under the main camera's pointer.</summary>
		static void MouseAsButton()
		{
			// Only OnMouseUpAsButton is sent, for button 0 and a ray from Camera.main. Unity also
			// sends OnMouseDown, OnMouseUp, OnMouseDrag, OnMouseEnter, OnMouseOver and
			// OnMouseExit.
			if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonUp(0)) return;
			Camera cam = Camera.main;
			RaycastHit hit;
			Collider under = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
			if (Input.GetMouseButtonDown(0)) { s_PressedCollider = under; return; }
			if (under != null && under == s_PressedCollider) Scene.SendToGameObject(under.gameObject, "OnMouseUpAsButton");
			s_PressedCollider = null;
		}

		/// <summary>Each enabled camera's image effects run in component order, from a source of its target's size.</summary>
		static void RenderCameras()
		{
			foreach (Camera cam in Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth))
			{
				List<MonoBehaviour> effects = cam.gameObject.m_Components.OfType<MonoBehaviour>()
					.Where(mb => mb.m_Started && mb.enabled && Scene.Has(mb, "OnRenderImage", 2)).ToList();
				if (effects.Count == 0) continue;
				int w = cam.targetTexture != null ? cam.targetTexture.width : Screen.width;
				int h = cam.targetTexture != null ? cam.targetTexture.height : Screen.height;
				// The source holds only the background colour, because no part of the scene is
				// drawn before the effects run.
				RenderTexture source = new RenderTexture(w, h, 24) { name = "CameraSource" };
				source.Fill(cam.backgroundColor);
				for (int i = 0; i < effects.Count; i++)
				{
					RenderTexture dest = i == effects.Count - 1 ? cam.targetTexture : new RenderTexture(w, h, 0);
					Scene.Send(effects[i], "OnRenderImage", source, dest);
					source = dest;
				}
			}
		}
	}
}
