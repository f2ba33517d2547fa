// The start: does the engine's part for one small scene, built in code as a scene file would build it
// from the project's scripts, then runs 30 seconds of frames through the stand-in's host class.
using System;
using System.Globalization;
using StandIn;
using UnityEngine;
using Code = LANRIVEL_TrafficLightBase.ColorCode;

static class Program
{
	/// <summary>
	/// Builds one AI car on the shared lane. SceneParts.CarBody gives a root with the controller
	/// and a Rigidbody of mass 150, and the AI goes on that same root, so Main can read the
	/// Rigidbody from each car.
	/// </summary>
	static LANRIVEL_CarAI Car(string name, LANRIVEL_CarPath lane, int startIndex)
	{
		LANRIVEL_CarAI ai = SceneParts.CarBody(name).gameObject.AddComponent<LANRIVEL_CarAI>();
		ai.path = lane;
		ai.startIndex = startIndex;
		ai.LoopMode = LANRIVEL_CarAI.LoopModeCode.LOOP;
		ai.detectDistance = 20;
		return ai;
	}

	/// <summary>
	/// Uses the invariant culture with one decimal, so the log reads alike under any locale:
	/// (59.96, 0, -3.04) prints as (60.0, 0.0, -3.0).
	/// </summary>
	static string F(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", v.x, v.y, v.z); }

	static void Main()
	{
		// Clear drops every object, so it has to run before anything is built.
		Host.Clear();

		GameObject ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
		ground.name = "Ground";
		ground.transform.position = new Vector3(0, -0.5f, 0);
		// Scaled to 1 high and centred at y = -0.5, the top face lies at y = 0, the height of
		// every waypoint.
		ground.transform.localScale = new Vector3(400, 1, 400);

		// A closed lane round a 120 x 60 block, starting halfway along its south side.
		LANRIVEL_CarPath lane = new GameObject("Lane").AddComponent<LANRIVEL_CarPath>();
		lane.Base.waypoints = new LANRIVEL_PathInfo();
		// Each row is an (x, z) pair at y = 0. The corners are cut by 10, as in the step from (50,
		// -30) to (60, -20).
		float[,] points = { { 0, -30 }, { 50, -30 }, { 60, -20 }, { 60, 20 }, { 50, 30 }, { -50, 30 }, { -60, 20 }, { -60, -20 }, { -50, -30 }, { -20, -30 } };
		for (int i = 0; i < points.GetLength(0); i++) lane.Base.waypoints.points.Add(new LANRIVEL_WayPoint(points[i, 0], 0, points[i, 1]));

		// The signal's wall stands across the east side.
		LANRIVEL_TrafficLightWall wall = new GameObject("SignalWall").AddComponent<LANRIVEL_TrafficLightWall>();
		wall.transform.position = new Vector3(60, 1.5f, 0);
		// The box is 8 along x and 0.2 along z, so it lies across the east leg, where the lane
		// runs from (60, -20) to (60, 20). It reaches from the ground to 3 high.
		wall.GetComponent<BoxCollider>().size = new Vector3(8, 3, 0.2f);
		LANRIVEL_TrafficLightIntersectionController signal = new GameObject("Signal").AddComponent<LANRIVEL_TrafficLightIntersectionController>();
		LANRIVEL_TrafficLightTimeLine timeLine = new LANRIVEL_TrafficLightTimeLine();
		timeLine.trafficLights = new LANRIVEL_TrafficLightBase[] { wall };
		timeLine.timeLine = new[]
		{
			new LANRIVEL_TrafficLightStatus { interval = 12, code = Code.RED },
			new LANRIVEL_TrafficLightStatus { interval = 10, code = Code.BLUE },
			new LANRIVEL_TrafficLightStatus { interval = 3, code = Code.YELLOW },
		};
		signal.timeLines = new[] { timeLine };

		// Index 3 in the list is (60, 20), past the wall at z = 0. Index 0 is (0, -30).
		LANRIVEL_CarAI[] cars = { Car("Car1", lane, 0), Car("Car2", lane, 3) };

		GameObject player = new GameObject("Player");
		player.transform.position = new Vector3(0, 60, -90);
		GameObject head = SceneParts.Child(player, "Head", Vector3.zero);
		head.tag = "MainCamera";
		head.AddComponent<Camera>();
		// Tilting down 35 degrees from 60 high aims the view at ground about 60 / tan 35 ≈ 86
		// ahead, near z = -4, the block's middle.
		head.transform.localRotation = Quaternion.Euler(35, 0, 0);
		UA_PlayerController pc = player.AddComponent<UA_PlayerController>();
		pc.HeadTransform = head.transform;
		pc.初期操作モード = UA_PLAYERCONTROLMODE.FLY;

		UA_SunLight sun = new GameObject("Sun").AddComponent<UA_SunLight>();
		sun.Month = 6; sun.Day = 21; sun.Hour = 10;

		for (int second = 1; second <= 30; second++)
		{
			// At the default step of 1/60, each printed line follows Math.Round(60) = 60 frames.
			Host.Run(1);
			string line = "t=" + second + "s";
			foreach (LANRIVEL_CarAI car in cars)
				line += string.Format(CultureInfo.InvariantCulture, "  {0} pos={1} speed={2:F1} next={3}", car.name, F(car.transform.position), car.GetComponent<Rigidbody>().velocity.magnitude, car.CurrentDestIndex);
			line += "  wall=" + wall.CurrentStatus + "  sun=" + F(sun.transform.forward);
			Console.WriteLine(line);
		}
	}
}
