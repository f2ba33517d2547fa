using System;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds scenes the way a scene file would, from the project's scripts and the engine API.</summary>
static class Scenes
{
	public static T Make<T>(string name, Vector3 position = default(Vector3)) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	public static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		go.transform.position = position;
		go.transform.localScale = size;
		return go;
	}

	public static GameObject Ground() { return Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(1000, 1, 1000)); }

	public static LANRIVEL_TrafficLightTimeLine TimeLine(LANRIVEL_TrafficLightBase light, params object[] phases)
	{
		LANRIVEL_TrafficLightTimeLine line = new LANRIVEL_TrafficLightTimeLine();
		line.trafficLights = new[] { light };
		line.timeLine = new LANRIVEL_TrafficLightStatus[phases.Length / 2];
		for (int i = 0; i < phases.Length; i += 2)
			line.timeLine[i / 2] = new LANRIVEL_TrafficLightStatus { interval = Convert.ToSingle(phases[i]), code = (LANRIVEL_TrafficLightBase.ColorCode)phases[i + 1] };
		return line;
	}

	public static LANRIVEL_TrafficLightWall Wall(Vector3 position)
	{
		LANRIVEL_TrafficLightWall wall = Make<LANRIVEL_TrafficLightWall>("Wall", position);
		wall.GetComponent<BoxCollider>().size = new Vector3(8, 3, 0.2f);
		return wall;
	}

	public static LANRIVEL_CarPath Lane(string name, params Vector3[] points)
	{
		LANRIVEL_CarPath lane = Make<LANRIVEL_CarPath>(name);
		lane.Base.waypoints = new LANRIVEL_PathInfo();
		foreach (Vector3 p in points) lane.Base.waypoints.points.Add(new LANRIVEL_WayPoint(p.x, p.y, p.z));
		return lane;
	}


	public static LANRIVEL_CarAI Car(string name, LANRIVEL_CarPath lane, int startIndex = 0, float maxSpeed = 10)
	{
		LANRIVEL_CarAI ai = SceneParts.CarBody(name).gameObject.AddComponent<LANRIVEL_CarAI>();
		ai.path = lane;
		ai.startIndex = startIndex;
		ai.maxSpeed = maxSpeed;
		return ai;
	}

	/// <summary>Points from start along +z every step metres.</summary>
	public static Vector3[] Straight(float x, float length, float step)
	{
		Vector3[] points = new Vector3[(int)(length / step) + 1];
		for (int i = 0; i < points.Length; i++) points[i] = new Vector3(x, 0, i * step);
		return points;
	}

	/// <summary>A player with its head camera (the main camera, with the orbit centre effect).</summary>
	public static UA_PlayerController Player(UA_PLAYERCONTROLMODE mode, Vector3 position)
	{
		GameObject player = new GameObject("Player");
		player.transform.position = position;
		GameObject head = SceneParts.Child(player, "Head", Vector3.zero);
		head.tag = "MainCamera";
		head.AddComponent<Camera>();
		head.AddComponent<UA_CenterDistanceEffect>();
		UA_PlayerController pc = player.AddComponent<UA_PlayerController>();
		pc.HeadTransform = head.transform;
		pc.初期操作モード = mode;
		return pc;
	}

	/// <summary>Presses a mouse button at from, then holds it at to for the given seconds.</summary>
	public static void Drag(int button, Vector3 from, Vector3 to, float seconds)
	{
		Host.MousePosition = from;
		Host.SetMouseButton(button, true);
		Host.Frame();
		Host.MousePosition = to;
		Host.Run(seconds);
	}

	/// <summary>An Animation with one clip that moves its object along local z.</summary>
	public static Animation Mover(string name, float seconds, float distance)
	{
		Animation anim = Make<Animation>(name);
		AnimationClip clip = new AnimationClip { name = name + "Clip" };
		clip.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0, 0, seconds, distance));
		anim.AddClip(clip, clip.name);
		return anim;
	}

	/// <summary>A UI element whose rect sits at a screen position (screen-space canvas).</summary>
	public static T Ui<T>(string name, Vector3 centre, Vector2 size, Transform parent = null) where T : Component
	{
		RectTransform rt = Make<RectTransform>(name);
		if (parent != null) rt.parent = parent;
		rt.position = centre;
		rt.sizeDelta = size;
		return rt.GetComponent<T>() ?? rt.gameObject.AddComponent<T>();
	}

	/// <summary>Presses and releases a mouse button at a point over two frames.</summary>
	public static void Click(int button, Vector3 at)
	{
		Host.MousePosition = at;
		Host.SetMouseButton(button, true);
		Host.Frame();
		Host.SetMouseButton(button, false);
		Host.Frame();
	}
}
