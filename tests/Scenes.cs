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
}
