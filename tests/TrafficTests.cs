/*
 * Drives the traffic scripts through Host's simulated frames: signal timelines switching walls and
 * lamps, cars following lanes, stopping for walls and other cars, and changing lanes. It also
 * covers bicycles, keyboard driving, steering speed limits, anti-roll and Region geometry. Scenes
 * builds the objects, and each test runs time with Host.Run or Host.Frame before reading status,
 * position, speed or reason from the components. Frame loops count 60 frames per second of
 * simulated time. The constructor clears Host before each test.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Code = LANRIVEL_TrafficLightBase.ColorCode;

public class TrafficTests
{
	public TrafficTests() { Host.Clear(); }

	[Fact]
	public void SignalPhasesFollowTheTimeline()
	{
		LANRIVEL_TrafficLightWall wall = Scenes.Wall(Vector3.zero);
		LANRIVEL_TrafficLightIntersectionController ctl = Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal");
		// The timeline is 10 s blue, 3 s yellow and 12 s red, a 25 s cycle.
		ctl.timeLines = new[] { Scenes.TimeLine(wall, 10, Code.BLUE, 3, Code.YELLOW, 12, Code.RED) };
		BoxCollider box = wall.GetComponent<BoxCollider>();

		// At 5 s the light is blue with the wall's collider off; at 11 s yellow, with the collider
		// a trigger; at 14 s red, with a solid collider; at 26 s it has wrapped back to blue (26 -
		// 25 = 1).
		Host.Run(5);
		Assert.Equal(Code.BLUE, wall.CurrentStatus);
		Assert.False(box.enabled);
		Host.Run(6);
		Assert.Equal(Code.YELLOW, wall.CurrentStatus);
		Assert.True(box.enabled && box.isTrigger);
		Host.Run(3);
		Assert.Equal(Code.RED, wall.CurrentStatus);
		Assert.True(box.enabled && !box.isTrigger);
		Host.Run(12);
		Assert.Equal(Code.BLUE, wall.CurrentStatus);

		// The debug labels go on past a light behind the camera.
		Host.Clear();
		Camera cam = Scenes.Make<Camera>("Camera");
		cam.tag = "MainCamera";
		ctl = Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal");
		// There are two walls, at z = -10 and z = +10, and the camera at the origin looks along +z
		// by default, so only one label is expected.
		ctl.timeLines = new[] { Scenes.TimeLine(Scenes.Wall(new Vector3(0, 0, -10)), 10, Code.RED) };
		ctl.timeLines[0].trafficLights = new[] { ctl.timeLines[0].trafficLights[0], Scenes.Wall(new Vector3(0, 0, 10)) };
		ctl.DrawGuiText = true;
		Host.Frame();
		Assert.Single(Host.GuiTexts);

		// A timeline of zero length does not hold the frame.
		Host.Clear();
		Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal").timeLines = new[] { Scenes.TimeLine(Scenes.Wall(Vector3.zero), 0, Code.RED) };
		// Host.Run runs on a worker task with a five-second limit, so a loop that never gets past
		// a zero-length timeline fails the test instead of hanging it.
		Assert.True(System.Threading.Tasks.Task.Run(() => Host.Run(1)).Wait(5000));
	}

	[Fact]
	public void CarDrivesItsLaneInOrderAndRespawns()
	{
		Scenes.Ground();
		LANRIVEL_CarPath lane = Scenes.Lane("Lane", new Vector3(0, 0, 0), new Vector3(0, 0, 30), new Vector3(0, 0, 60), new Vector3(0, 0, 90));
		LANRIVEL_CarAI car = Scenes.Car("Car", lane);
		System.Collections.Generic.List<int> passed = new System.Collections.Generic.List<int>();
		float top = 0;
		// The loop runs for up to 25 simulated seconds and stops once the car joins the lane's
		// wait list.
		for (int f = 0; f < 60 * 25 && !lane.WaitCarList.Contains(car); f++)
		{
			Host.Frame();
			// Records only changes of the destination index, expected as 1, 2, 3, 4, then 1 again.
			if (passed.Count == 0 || passed[passed.Count - 1] != car.CurrentDestIndex) passed.Add(car.CurrentDestIndex);
			top = Mathf.Max(top, car.GetComponent<Rigidbody>().velocity.magnitude);
		}
		Assert.Equal(new[] { 1, 2, 3, 4, 1 }, passed);
		// Top speed stays near maxSpeed 10.
		Assert.InRange(top, 8, 11);
		// While it waits, the car is disabled; within 0.1 s it leaves the list, is enabled again,
		// and its front tyre is back near the lane start at z = 0.
		Assert.False(car.IsEnabled);
		Host.Run(0.1f);
		Assert.Empty(lane.WaitCarList);
		Assert.True(car.IsEnabled);
		Assert.InRange(car.Controller.TireCenterFront.z, -0.5f, 0.5f);
	}

	static float Speed(Component c) { return c.GetComponent<Rigidbody>().velocity.magnitude; }

	[Fact]
	public void CarWithoutLoopStandsAtItsLaneEnd()
	{
		Scenes.Ground();
		// Straight(0, 60, 30) gives points at z = 0, 30 and 60.
		LANRIVEL_CarAI car = Scenes.Car("Car", Scenes.Lane("Lane", Scenes.Straight(0, 60, 30)));
		car.LoopMode = LANRIVEL_CarAI.LoopModeCode.NO_LOOP;
		car.isDetectOther = false;
		Host.Run(12);
		float z = car.transform.position.z;
		Host.Run(3);
		// After 12 s the car is past z = 55 and moves less than 0.1 m over the next 3 s.
		Assert.True(z > 55);
		Assert.True(Speed(car) < 0.3f);
		Assert.InRange(car.transform.position.z - z, -0.1f, 0.1f);
	}

	[Fact]
	public void CurveLimitsSpeedOnLeftTurns()
	{
		Scenes.Ground();
		LANRIVEL_CarController car = SceneParts.CarBody("Car");
		car.gameObject.AddComponent<LANRIVEL_CarSpeedController>().DesiredSpeed = 30;
		Host.Frame();
		// At full left lock for 8 s, speed settles between 3 and 5.5 although 30 is desired.
		car.SteeringAngle = -car.maxSteeringAngle;
		Host.Run(8);
		Assert.InRange(Speed(car), 3, 5.5f);
	}

	[Fact]
	public void TyresTurnAtWheelSpeedAndTheLabelNeedsTheCarInView()
	{
		Scenes.Ground();
		LANRIVEL_CarController car = SceneParts.CarBody("Car");
		car.DrawGuiText = true;
		Scenes.Make<Camera>("Camera", new Vector3(0, 1.2f, 10)).tag = "MainCamera";
		Host.Frame();
		Assert.Empty(Host.GuiTexts);

		car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 2);
		Quaternion before = car.ti_RL.localRotation;
		Host.Frame(0.02f);
		// At 2 m/s over 0.02 s the car covers 0.04 m, and the rear-left tyre is expected to turn
		// 6.3 to 6.8 degrees.
		Assert.InRange(Quaternion.Angle(before, car.ti_RL.localRotation), 6.3f, 6.8f);
	}

	[Fact]
	public void CarStandsAtARedWallAndGoesOnBlue()
	{
		Scenes.Ground();
		// Points lie every 50 m up to 200, and the wall at z = 60 stands between the second and
		// third points.
		LANRIVEL_CarPath lane = Scenes.Lane("Lane", Scenes.Straight(0, 200, 50));
		LANRIVEL_TrafficLightWall wall = Scenes.Wall(new Vector3(0, 1.5f, 60));
		// The timeline is 20 s red, then 30 s blue.
		Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal").timeLines = new[] { Scenes.TimeLine(wall, 20, Code.RED, 30, Code.BLUE) };
		LANRIVEL_CarAI car = Scenes.Car("Car", lane);

		// At 19 s, before red ends, the lane has one wall and the car stands with its front tyre
		// 0.5 to 4 m before it; 5 s into blue it is past z = 65.
		Host.Run(19);
		Assert.Single(lane.WallList);
		Assert.True(Speed(car) < 0.3f);
		Assert.InRange(60 - car.Controller.TireCenterFront.z, 0.5f, 4);
		Host.Run(6);
		Assert.True(car.Controller.TireCenterFront.z > 65);
	}

	[Fact]
	public void CarStopsBehindAStandingCarAndGoesOnWhenItLeaves()
	{
		Scenes.Ground();
		LANRIVEL_CarPath lane = Scenes.Lane("Lane", Scenes.Straight(0, 300, 30));
		LANRIVEL_CarPath side = Scenes.Lane("Side", Scenes.Straight(3.5f, 300, 30));
		// Front stands at index 3 (z = 90) with maxSpeed 0, and Beside stands 3.5 m across on
		// another lane.
		LANRIVEL_CarAI front = Scenes.Car("Front", lane, 3, 0);
		Scenes.Car("Beside", side, 1, 0);
		LANRIVEL_CarAI car = Scenes.Car("Car", lane);
		car.detectDistance = 20;
		// Moves the car's mesh collider 1 m forward; the gap formula below adds that 1 m to the
		// car's front.
		car.GetComponentInChildren<MeshCollider>().transform.localPosition += Vector3.forward;

		float passing = 0;
		for (int f = 0; f < 60 * 20; f++)
		{
			Host.Frame();
			// The speed sampled while passing z = 30 shows the car was cruising there.
			if (Mathf.Abs(car.transform.position.z - 30) < 1) passing = Speed(car);
		}
		Assert.True(passing > 8);
		// The gap runs from Front's position minus 2 to the car's position plus 1 + 2, and must
		// lie within 1 m beyond stopDistance.
		float gap = (front.transform.position.z - 2) - (car.transform.position.z + 1 + 2);
		Assert.InRange(gap, car.stopDistance, car.stopDistance + 1);
		Assert.True(Speed(car) < 0.3f);

		// Once Front may drive, the car must speed up again and keep more than 4 m behind it.
		front.maxSpeed = 10;
		Host.Run(6);
		Assert.True(Speed(car) > 5);
		Assert.True(front.transform.position.z - car.transform.position.z > 4);
	}

	static string Reason(LANRIVEL_CarAI car)
	{
		// Reads the private LC_reason field by reflection and returns it as text, e.g. SUCCESS or
		// NEAR_SIGNAL.
		return typeof(LANRIVEL_CarAI).GetField("LC_reason", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(car).ToString();
	}

	static System.Collections.Generic.HashSet<string> RunReasons(LANRIVEL_CarAI car, float seconds)
	{
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		// Samples the reason once per frame, so a reason that shows for a single frame is still
		// collected.
		for (int f = 0; f < seconds * 60; f++) { Host.Frame(); seen.Add(Reason(car)); }
		return seen;
	}

	static LANRIVEL_CarAI LaneChangeScene(out LANRIVEL_CarPath a, out LANRIVEL_CarPath b)
	{
		Scenes.Ground();
		// Two parallel lanes 3.5 m apart with points every 8 m; A lists B as its next lane.
		a = Scenes.Lane("A", Scenes.Straight(0, 400, 8));
		b = Scenes.Lane("B", Scenes.Straight(3.5f, 400, 8));
		a.nextLane = new[] { b };
		LANRIVEL_CarAI car = Scenes.Car("Car", a);
		car.laneChange = true;
		car.LC_Frequency = 4;
		return car;
	}

	[Fact]
	public void CarChangesToAFreeNextLane()
	{
		LANRIVEL_CarPath a, b;
		LANRIVEL_CarAI car = LaneChangeScene(out a, out b);
		Assert.Contains("SUCCESS", RunReasons(car, 5));
		Assert.Same(b, car.path);
		// For 300 frames after the change, the destination index may step only by 0 or 1 and z may
		// never decrease, so the change cannot send the car back to an earlier point.
		for (int f = 0; f < 300; f++)
		{
			int index = car.CurrentDestIndex;
			float z = car.transform.position.z;
			Host.Frame();
			Assert.InRange(car.CurrentDestIndex - index, 0, 1);
			Assert.True(car.transform.position.z >= z);
		}
		Assert.InRange(car.transform.position.x, 3.0f, 4.0f);
		Assert.True(car.transform.position.z > 60);
	}

	[Fact]
	public void LaneChangeIsRefusedNearASignalAndWithACarOnTheTargetLane()
	{
		LANRIVEL_CarPath a, b;
		LANRIVEL_CarAI car = LaneChangeScene(out a, out b);
		// A red wall 400 m long along z beside lane A keeps the car near a signal for the whole
		// run.
		LANRIVEL_TrafficLightWall wall = Scenes.Wall(new Vector3(-6, 1.5f, 200));
		wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 3, 400);
		wall.initialStatus = Code.RED;
		System.Collections.Generic.HashSet<string> seen = RunReasons(car, 10);
		Assert.Contains("NEAR_SIGNAL", seen);
		Assert.DoesNotContain("SUCCESS", seen);
		Assert.Same(a, car.path);

		Host.Clear();
		car = LaneChangeScene(out a, out b);
		// Here a car stands at index 2 of lane B (z = 16), and the search radius is 3.
		car.LC_SearchRadius = 3;
		Scenes.Car("Ahead", b, 2);
		seen = RunReasons(car, 10);
		Assert.Contains("CAR_EXIST_DEST", seen);
		Assert.Same(a, car.path);
	}

	static LANRIVEL_BicycleAI Bicycle(bool withClip)
	{
		LANRIVEL_PathBase path = Scenes.Make<LANRIVEL_PathBase>("Path");
		path.waypoints = new LANRIVEL_PathInfo();
		// A 10 m square of four points, which the bike follows in a loop.
		foreach (Vector3 p in new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10) })
			path.waypoints.points.Add(new LANRIVEL_WayPoint(p.x, p.y, p.z));
		LANRIVEL_BicycleAI bike = Scenes.Make<LANRIVEL_BicycleAI>("Bicycle");
		bike.path = path;
		bike.LoopMode = LANRIVEL_BicycleAI.LoopModeCode.LOOP;
		if (withClip)
		{
			AnimationClip clip = new AnimationClip { name = "ride" };
			clip.SetCurve("Pedal", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0, 0, 1, 0.3f));
			// Creates the Pedal child so the clip's curve path has an object to act on.
			SceneParts.Child(bike.gameObject, "Pedal", Vector3.zero);
			bike.GetComponent<Animation>().AddClip(clip, clip.name);
		}
		return bike;
	}

	[Fact]
	public void BicycleRidesItsPointsOnTheGroundAndLoops()
	{
		// The 1 m thick ground box is centred at the origin, so its top at y = 0.5 is the height
		// the bike is expected to ride at.
		Scenes.Box("Ground", Vector3.zero, new Vector3(100, 1, 100));
		LANRIVEL_BicycleAI bike = Bicycle(true);
		Host.Run(1);
		// After 1 s the bike is halfway along the first edge, heading +x at about 5 m/s; 1.5 s
		// later it is at (10, 0.5, 2.5); after 9 s in total, 45 m is one 40 m lap plus 5 m, back
		// at (5, 0.5, 0).
		Assert.True((bike.transform.position - new Vector3(5, 0.5f, 0)).magnitude < 0.2f);
		Assert.InRange(bike.transform.eulerAngles.y, 89, 91);
		Assert.True(bike.GetComponent<Animation>().isPlaying);
		Host.Run(1.5f);
		Assert.True((bike.transform.position - new Vector3(10, 0.5f, 2.5f)).magnitude < 0.2f);
		Host.Run(6.5f);
		Assert.True((bike.transform.position - new Vector3(5, 0.5f, 0)).magnitude < 0.5f);
	}

	[Fact]
	public void BicycleRefusesAnAnimationWithoutClips()
	{
		Bicycle(false);
		// With no clip in the Animation, the first frame must throw.
		Assert.Throws<System.Exception>(() => Host.Frame());
	}

	[Fact]
	public void ArrowKeysAndWSSpaceReachTheWheels()
	{
		Scenes.Ground();
		LANRIVEL_CarController car = SceneParts.CarBody("Car");
		car.gameObject.AddComponent<LANRIVEL_CarDrive>();
		Host.SetKey(KeyCode.W, true);
		Host.SetKey(KeyCode.LeftArrow, true);
		Host.Run(1);
		// W gives 50 motor torque at the rear, the left arrow steers the front wheels to about -5
		// degrees, and the heading turns left into 300 to 360 degrees.
		Assert.Equal(50, car.wh_RL.motorTorque);
		Assert.InRange(car.wh_FL.steerAngle, -5.1f, -4.9f);
		Assert.True(car.Speed > 0.5f);
		Assert.InRange(car.transform.eulerAngles.y, 300, 359.9f);

		Host.SetKey(KeyCode.W, false);
		Host.SetKey(KeyCode.LeftArrow, false);
		Host.SetKey(KeyCode.Space, true);
		Host.Run(0.5f);
		// With the keys released and Space held, steering and motor torque drop to 0 and the brake
		// torque is 50.
		Assert.Equal(0, car.wh_FL.steerAngle);
		Assert.Equal(0, car.wh_RR.motorTorque);
		Assert.Equal(50, car.wh_FR.brakeTorque);
	}

	[Fact]
	public void AntiRollPushesTheGroundedWheelByTheTravelDifference()
	{
		// The ground spans only x = -100 to 0, which leaves the right wheel hanging off the edge.
		Scenes.Box("Ground", new Vector3(-50, -0.5f, 0), new Vector3(100, 1, 100));
		LANRIVEL_CarController car = SceneParts.CarBody("Car");
		car.isModifyCenterMass = false;
		LANRIVEL_AntiRollBar bar = car.gameObject.AddComponent<LANRIVEL_AntiRollBar>();
		bar.WheelL = car.wh_FL;
		bar.WheelR = car.wh_FR;
		Host.Frame(0.02f);
		// Left travel (0.5 - 0.35) / 0.3 = 0.5, right off the ground 1: force 2500 up on the left.
		Assert.Equal(2500f / 150f * 0.02f, car.GetComponent<Rigidbody>().velocity.y, 3);
	}

	[Fact]
	public void SpeedIsCappedWhileSteering()
	{
		Scenes.Ground();
		LANRIVEL_CarController car = SceneParts.CarBody("Car");
		LANRIVEL_CarSpeedController speed = car.gameObject.AddComponent<LANRIVEL_CarSpeedController>();
		speed.DesiredSpeed = 20;
		car.SteeringAngle = 15;
		Host.Run(8);
		// 5 + 10 * (1 - 15 / 30) = 10
		Assert.InRange(speed.CurrentSpeed, 9, 10.5f);
		// Once the car is straight, speed climbs back to the desired 20.
		car.SteeringAngle = 0;
		Host.Run(5);
		Assert.InRange(speed.CurrentSpeed, 19, 20.5f);
	}

	[Fact]
	public void RegionEdgesAndExtend()
	{
		Region r = new Region(new Vector2(0, 10), new Vector2(10, 0));
		// The corner (0, 0) is inside, but points on the right edge (x = 10) and the top edge (y =
		// 10) are not.
		Assert.True(r.inRegion(new Vector2(0, 0)));
		Assert.False(r.inRegion(new Vector2(10, 5)));
		Assert.False(r.inRegion(new Vector2(5, 10)));
		// Regions that only touch at x = 10 do not intersect, while ones overlapping by a unit on
		// each axis do.
		Assert.False(r.isIntersect(new Region(new Vector2(10, 10), new Vector2(20, 0))));
		Assert.True(r.isIntersect(new Region(new Vector2(9, 12), new Vector2(20, 9))));
		// Extend(-5, 12) moves the left to -5 and the top to 12 and leaves right-bottom unchanged.
		r.Extend(-5, 12);
		Assert.Equal(new Vector2(-5, 12), r.LeftTop);
		Assert.Equal(new Vector2(10, 0), r.RightBottom);
	}

	[Fact]
	public void TimelinesOfDifferentLengthsAreRefused()
	{
		LANRIVEL_TrafficLightWall wall = Scenes.Wall(Vector3.zero);
		// The two timelines last 22 s and 20 s on one controller, so the first frame must throw.
		Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal").timeLines = new[]
		{
			Scenes.TimeLine(wall, 10, Code.BLUE, 12, Code.RED),
			Scenes.TimeLine(wall, 10, Code.RED, 10, Code.BLUE)
		};
		Assert.Throws<System.Exception>(() => Host.Frame());
	}

	[Fact]
	public void LampsTakeTheirMaterialsAndBlinkModeBlinksTheBlueLamp()
	{
		LANRIVEL_TrafficLight light = Scenes.Make<LANRIVEL_TrafficLight>("Light");
		Material[] m = new[] { "blue", "yellow", "red", "none" }.Select(n => new Material((Shader)null) { name = n }).ToArray();
		light.blueMaterial = m[0]; light.yellowMaterial = m[1]; light.redMaterial = m[2]; light.noneMaterial = m[3];
		Renderer[] lamps = new[] { "Blue", "Yellow", "Red" }.Select(n => (Renderer)Scenes.Make<MeshRenderer>(n)).ToArray();
		light.blueObject = lamps[0].transform; light.yellowObject = lamps[1].transform; light.redObject = lamps[2].transform;
		// The timeline is 1 s blue, 2 s yellow and 1 s red, a 4 s cycle; lamps that are not lit
		// show the none material.
		Scenes.Make<LANRIVEL_TrafficLightIntersectionController>("Signal").timeLines = new[] { Scenes.TimeLine(light, 1, Code.BLUE, 2, Code.YELLOW, 1, Code.RED) };
		System.Func<string[]> shown = () => lamps.Select(l => l.sharedMaterial.name).ToArray();
		Host.Run(0.5f);
		Assert.Equal(new[] { "blue", "none", "none" }, shown());
		Host.Run(1);
		Assert.Equal(new[] { "none", "yellow", "none" }, shown());
		Host.Run(2);
		Assert.Equal(new[] { "none", "none", "red" }, shown());

		light.yellowColorMode = LANRIVEL_TrafficLight.LightModeCode.BLINK;
		Host.Run(1.6f);
		// At 5.1 s, 1.1 s into the cycle's yellow phase, no lamp is lit; at 1.4 s the blue lamp
		// shows blue and at 1.7 s it is off, so blink mode flashes the blue lamp during yellow.
		Assert.Equal(new[] { "none", "none", "none" }, shown());
		Host.Run(0.3f);
		Assert.Equal("blue", shown()[0]);
		Host.Run(0.3f);
		Assert.Equal("none", shown()[0]);
		Host.Run(1.5f);
		// At 7.2 s, 3.2 s into the cycle, red shows as before.
		Assert.Equal(new[] { "none", "none", "red" }, shown());
	}
}
