/*
 * Checks scene-object components one test at a time. Each test builds a small scene with
 * Scenes.Make and SceneParts.Child, runs it for single frames with Host.Frame or for set seconds
 * with Host.Run, and compares transforms, materials, mesh indices or pixels with values worked out
 * from the inputs. xUnit builds a new ObjectTests for every test, so the constructor's Host.Clear
 * call runs before each one and no scene state is shared between tests.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ObjectTests
{
	public ObjectTests() { Host.Clear(); }

	[Fact]
	public void AutoDoorOpensOnlyForThePlayer()
	{
		// The door's own trigger box, 4 by 3 by 4, is the zone that notices visitors; the leaf is
		// a child at the origin, so its local x measures how far it has slid.
		LANRIVEL_AutoDoor door = Scenes.Make<LANRIVEL_AutoDoor>("Door");
		BoxCollider zone = door.gameObject.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(4, 3, 4);
		door.doorTrans = SceneParts.Child(door.gameObject, "Leaf", Vector3.zero).transform;
		// The 90-degree turn makes world and local x differ, and every check reads the leaf's
		// local x.
		door.transform.rotation = Quaternion.Euler(0, 90, 0);
		door.OpenSpeed = 1;
		// Cat stands inside the zone from the start, yet the first check expects the leaf unmoved,
		// so only the object named Player opens the door.
		Scenes.Make<CharacterController>("Cat", new Vector3(0, 0, 1));
		CharacterController player = Scenes.Make<CharacterController>("Player", new Vector3(0, 0, 10));
		Host.Run(1);
		Assert.Equal(0, door.doorTrans.localPosition.x, 3);
		player.transform.position = new Vector3(0, 0, 1);
		// At OpenSpeed 1 the leaf slides one unit per second: after 0.5 s it is near 0.5, and a
		// further second leaves it stopped at 1 rather than 1.5.
		Host.Run(0.5f);
		Assert.Equal(0.5f, door.doorTrans.localPosition.x, 1);
		Host.Run(1);
		Assert.Equal(1, door.doorTrans.localPosition.x, 3);
		// Once the player is back outside, 1.5 s is more than the one second needed to slide the
		// full unit shut.
		player.transform.position = new Vector3(0, 0, 10);
		Host.Run(1.5f);
		Assert.Equal(0, door.doorTrans.localPosition.x, 3);
	}

	[Fact]
	public void DoorSlidesOpenStaysAndSwingsAlongItsCurve()
	{
		UA_Door door = Scenes.Make<UA_Door>("Door");
		door.GetComponent<BoxCollider>().isTrigger = true;
		// The leaves start half a unit either side; ReverseLeft sends the left one toward negative
		// x and the unreversed right one toward positive x.
		door.LeftDoor = SceneParts.Child(door.gameObject, "Left", new Vector3(-0.5f, 0, 0)).transform;
		door.RightDoor = SceneParts.Child(door.gameObject, "Right", new Vector3(0.5f, 0, 0)).transform;
		door.ReverseLeft = true;
		door.ReverseRight = false;
		CharacterController visitor = Scenes.Make<CharacterController>("Visitor", new Vector3(0, 0, 10));
		CharacterController second = Scenes.Make<CharacterController>("Second", new Vector3(0, 0, 10));
		// One frame with both visitors outside the trigger before they step in together.
		Host.Frame();
		visitor.transform.position = Vector3.zero;
		second.transform.position = Vector3.zero;
		Host.Run(0.5f);
		// After 0.5 s the left leaf is half a unit past its start of −0.5, a rate of one unit per
		// second; a further second leaves both stopped one unit out.
		Assert.Equal(-0.5f - 0.5f, door.LeftDoor.position.x, 1);
		Host.Run(1);
		Assert.Equal(-1.5f, door.LeftDoor.position.x, 3);
		Assert.Equal(1.5f, door.RightDoor.position.x, 3);
		// One of two visitors leaving keeps the doors open.
		second.transform.position = new Vector3(0, 0, 10);
		Host.Run(2.1f);
		Assert.Equal(-1.5f, door.LeftDoor.position.x, 3);
		// Once the last visitor leaves, the leaves still stand open at 0.9 s and are back at −0.5
		// by 2.1 s, so closing waits first and then finishes within the last 1.2 s.
		visitor.transform.position = new Vector3(0, 0, 10);
		Host.Run(0.9f);
		Assert.Equal(-1.5f, door.LeftDoor.position.x, 3);
		Host.Run(1.2f);
		Assert.Equal(-0.5f, door.LeftDoor.position.x, 3);

		// OPEN makes the leaves swing about Y instead of sliding; with the curve rising linearly
		// to 0.5 over one second they end at plus and minus 45 degrees, the left reading 315
		// because eulerAngles stays within 0 to 360.
		door.doorType = UA_Door.DoorType.OPEN;
		door.axis = UA_Door.Axis.Y;
		door.bUseCurve = true;
		door.Curve = AnimationCurve.Linear(0, 0, 1, 0.5f);
		// SetOpen(true) starts the swing with no visitor in the trigger.
		door.SetOpen(true);
		Host.Run(1.1f);
		Assert.Equal(315, door.LeftDoor.eulerAngles.y, 1);
		Assert.Equal(45, door.RightDoor.eulerAngles.y, 1);
	}

	[Fact]
	public void EscalatorStepsSitOnThePathAndMoveWithTime()
	{
		// Five bare children serve as steps; the test calls SetParameter before SetStepPos and
		// GetLocalPosition.
		LANRIVEL_Escalator esc = Scenes.Make<LANRIVEL_Escalator>("Escalator");
		for (int i = 0; i < 5; i++) SceneParts.Child(esc.gameObject, "Step" + i, Vector3.zero);
		esc.SetParameter();
		esc.SetStepPos();
		// Child 2 of five sits at path parameter 0.5 and, below, child 0 starts at 0, so the steps
		// are spaced at i / 4 along the path.
		Assert.Equal(esc.GetLocalPosition(0.5f), esc.transform.GetChild(2).localPosition);
		Host.Run(1);
		// One second moves a step moveSpeed units; dividing by TotalLength turns that into the
		// path fraction t that every step's parameter advances by.
		float t = 1 / esc.TotalLength * esc.moveSpeed;
		Assert.True((esc.GetLocalPosition(0.5f + t) - esc.transform.GetChild(2).localPosition).magnitude < 0.02f);
		Assert.True((esc.GetLocalPosition(t) - esc.transform.GetChild(0).localPosition).magnitude < 0.02f);
	}

	[Fact]
	public void EscalatorSegmentBoundariesMeet()
	{
		LANRIVEL_Escalator esc = Scenes.Make<LANRIVEL_Escalator>("Escalator");
		esc.SetParameter();
		// angle 30, radius 2, height 6, length 1: the arcs rise 0.27 over 1 each, the slope 5.46 over 9.46.
		float[] x = { 0, 1, 2, 11.46f, 12.46f, 13.46f }, y = { 0, 0, 0.268f, 5.732f, 6, 6 };
		// a is each arc's length, radius 2 times 30 degrees in radians, 2π/6 ≈ 1.047; l2 is the
		// slope's length, its 5.464 rise over sin 30 = 0.5, ≈ 10.93; total adds the two 1-unit
		// flats for ≈ 15.02.
		float a = 2 * Mathf.PI / 6, l2 = 5.464f / 0.5f, total = 2 + 2 * a + l2;
		// along holds the walked distance to each joint (flat, arc, slope, arc, flat), so along /
		// total is the parameter the default method expects at that joint.
		float[] along = { 0, 1, 1 + a, 1 + a + l2, 1 + 2 * a + l2, total };
		for (int i = 0; i < 6; i++)
		{
			Vector3 p = esc.GetLocalPosition(along[i] / total);
			Assert.Equal(x[i], p.x, 1);
			Assert.Equal(y[i], p.y, 2);
		}
		// method2 takes the parameter as a share of the 13.46 horizontal run, so the same joints
		// are sampled at x / 13.46, e.g. 11.46 / 13.46 ≈ 0.851 for the top of the slope.
		esc.method = LANRIVEL_Escalator.MethodCode.method2;
		for (int i = 0; i < 6; i++)
		{
			Vector3 p = esc.GetLocalPosition(x[i] / 13.46f);
			Assert.Equal(x[i], p.x, 1);
			Assert.Equal(y[i], p.y, 2);
		}
		// A parameter beyond 1 throws rather than running off the end.
		Assert.Throws<System.Exception>(() => esc.GetLocalPosition(1.01f));
	}

	[Fact]
	public void ClockHandsShowTheTime()
	{
		LANRIVEL_AnalogClock clock = Scenes.Make<LANRIVEL_AnalogClock>("Clock");
		clock.hourHand = SceneParts.Child(clock.gameObject, "Hour", Vector3.zero).transform;
		clock.minuteHand = SceneParts.Child(clock.gameObject, "Minute", Vector3.zero).transform;
		clock.secondHand = SceneParts.Child(clock.gameObject, "Second", Vector3.zero).transform;
		// The loop repeats until one frame starts and ends within the same wall-clock second, so
		// before is the time the hands were set from; it also repeats during second 0.
		System.DateTime before, after;
		do
		{
			before = System.DateTime.Now;
			Host.Frame();
			after = System.DateTime.Now;
		} while (before.Second != after.Second || before.Second == 0);
		// Afternoon hours fold to 1–11 (15 → 3); 0 and 12 stay as they are, and the modulo 360 on
		// both sides treats 12 × 30 = 360 as 0.
		int h = before.Hour > 12 ? before.Hour - 12 : before.Hour;
		// The hour hand turns 30 degrees per hour plus 0.5 per minute: 3:20 gives 90 + 10 = 100.
		Assert.Equal((30f * h + before.Minute * 0.5f) % 360, clock.hourHand.localEulerAngles.y % 360, 1);
		// The minute hand turns 6 degrees per minute plus 0.1 per second and the second hand 6 per
		// second, so 10:20:30 gives 123 and 180.
		Assert.Equal(6f * before.Minute + before.Second * 0.1f, clock.minuteHand.localEulerAngles.y, 1);
		Assert.Equal(6f * before.Second, clock.secondHand.localEulerAngles.y, 1);
	}

	[Fact]
	public void AnimationControllerSetsWrapSpeedAndPlays()
	{
		// playSpeed is set before the first frame; by 1.5 s the controller has set the clip to
		// Loop, started it and applied speed 2, so 3 s of clip time have played and z = 2 is where
		// it stands after looping.
		Animation anim = Scenes.Mover("Lift", 2, 4);
		LANRIVEL_AnimationController ctl = anim.gameObject.AddComponent<LANRIVEL_AnimationController>();
		ctl.playSpeed = 2;
		Host.Run(1.5f);
		AnimationState state = anim["LiftClip"];
		Assert.Equal(WrapMode.Loop, state.wrapMode);
		Assert.True(anim.isPlaying);
		Assert.Equal(2, anim.transform.localPosition.z, 1);
		// A later playSpeed change reaches the AnimationState within one frame.
		ctl.playSpeed = 0.5f;
		Host.Frame();
		Assert.Equal(0.5f, state.speed);

		// AttachTrans falls back to the animation's own transform, then to the Seat child added
		// after the first read, so the fallback is looked up on every read; assigning it sets the
		// result directly.
		LANRIVEL_AnimationInfo info = new LANRIVEL_AnimationInfo { animation = anim };
		Assert.Same(anim.transform, info.AttachTrans);
		Transform seat = SceneParts.Child(anim.gameObject, "Seat", Vector3.zero).transform;
		Assert.Same(seat, info.AttachTrans);
		info.AttachTrans = anim.transform;
		Assert.Same(anim.transform, info.AttachTrans);
	}

	[Fact]
	public void BillboardsFaceTheCameraAndFollowCopiesFreeAxes()
	{
		// The camera at (10, 5, 0) looks toward negative x, so the child at x = 20 lies behind it.
		Camera cam = Scenes.Make<Camera>("Camera", new Vector3(10, 5, 0));
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.LookRotation(new Vector3(-1, 0, 0));
		LANRIVEL_Billboard board = Scenes.Make<LANRIVEL_Billboard>("Boards");
		// Both seen and sign turn to face the same camera; the extra 180 on YRot is why seen reads
		// 270 and sign 90.
		board.YRot = 180;
		Transform seen = SceneParts.Child(board.gameObject, "Seen", Vector3.zero).transform;
		seen.gameObject.AddComponent<MeshRenderer>();
		Transform behind = SceneParts.Child(board.gameObject, "Behind", new Vector3(20, 0, 0)).transform;
		behind.gameObject.AddComponent<MeshRenderer>();
		LANRIVEL_CameraFacingBillBoard facing = Scenes.Make<LANRIVEL_CameraFacingBillBoard>("Facing");
		// An empty child with no renderer sits before the sign, and the sign is still turned.
		SceneParts.Child(facing.gameObject, "EmptyGroup", Vector3.zero);
		Transform sign = SceneParts.Child(facing.gameObject, "Sign", new Vector3(0, 0, 3)).transform;
		sign.gameObject.AddComponent<MeshRenderer>();
		LANRIVEL_FollowObject follow = Scenes.Make<LANRIVEL_FollowObject>("Follower", new Vector3(0, 7, 0));
		follow.target = new GameObject("Target").transform;
		follow.target.position = new Vector3(1, 2, 3);
		follow.target.rotation = Quaternion.Euler(0, 40, 0);
		// freezePosY keeps the follower's own y of 7 while x, z and the yaw come from the target.
		follow.freezePosY = true;
		Host.Frame();
		Assert.Equal(270, seen.eulerAngles.y, 1);
		// The child behind the camera is left at its unturned 0.
		Assert.Equal(0, behind.eulerAngles.y, 1);
		Assert.Equal(90, sign.eulerAngles.y, 1);
		Assert.Equal(new Vector3(1, 7, 3), follow.transform.position);
		Assert.Equal(40, follow.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void DisplayChangerShowsOneChild()
	{
		// Model1 starts shown because firstDisplayObject names it; ShowModel switches by child
		// name and hides the rest, and assigning SelectedObject both stores and shows the model.
		LANRIVEL_ObjectDisplayChanger changer = Scenes.Make<LANRIVEL_ObjectDisplayChanger>("Models");
		Transform[] models = Enumerable.Range(0, 3).Select(i => SceneParts.Child(changer.gameObject, "Model" + i, Vector3.zero).transform).ToArray();
		changer.firstDisplayObject = models[1];
		Host.Frame();
		Assert.Equal(new[] { false, true, false }, models.Select(m => m.gameObject.activeSelf));
		changer.ShowModel("Model2");
		Assert.Equal(new[] { false, false, true }, models.Select(m => m.gameObject.activeSelf));
		changer.SelectedObject = models[0];
		Assert.Same(models[0], changer.SelectedObject);
		Assert.True(models[0].gameObject.activeSelf);
		// A name that matches no child throws.
		Assert.Throws<System.Exception>(() => changer.ShowModel("Nothing"));
	}

	[Fact]
	public void PhysicsHelpers()
	{
		Camera cam = Scenes.Make<Camera>("Camera", new Vector3(0, 0, -10));
		cam.tag = "MainCamera";
		LANRIVEL_AddForce push = Scenes.Make<LANRIVEL_AddForce>("Ball");
		push.gameObject.AddComponent<SphereCollider>();
		Rigidbody ball = push.gameObject.AddComponent<Rigidbody>();
		push.transform.rotation = Quaternion.Euler(0, 90, 0);
		push.relativeForce = new Vector3(0, 0, 50);
		// The reset box at x = 20 is 2 thick and 20 by 20 across the ball's path, and lists the
		// ball as its target.
		LANRIVEL_ResetRigidBody reset = Scenes.Make<LANRIVEL_ResetRigidBody>("Reset", new Vector3(20, 0, 0));
		reset.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 20, 20);
		reset.targetList = new List<Transform> { ball.transform };
		Host.Frame();
		// A left click at pixel (960, 540) hits the ball, the same point PixelToWorld resolves
		// below.
		Scenes.Click(0, new Vector3(960, 540, 0));
		// 50 along local z, which faces world x: 50 / 1 kg over one 0.02 s step.
		Assert.Equal(1, ball.velocity.x, 3);
		// After 25 s the ball has been reset: its x velocity is zero and it sits short of the box
		// at x = 20.
		Host.Run(25);
		Assert.Equal(0, ball.velocity.x);
		Assert.True(ball.transform.position.x < 20);

		Transform t = new GameObject("T").transform;
		// SetX, SetY and SetZ each change one coordinate of the world position.
		t.SetX(1); t.SetY(2); t.SetZ(3);
		Assert.Equal(new Vector3(1, 2, 3), t.position);
		// GetSafeComponent gives null when the component is absent.
		Assert.Null(t.gameObject.GetSafeComponent<LANRIVEL_AddForce>());
		MeshCollider mc = t.gameObject.AddComponent<MeshCollider>();
		mc.sharedMesh = SceneParts.BoxMesh(Vector3.one);
		// A unit box mesh on a transform at (1, 2, 3): the corner nearest (5, 5, 5) comes back as
		// (1.5, 2.5, 3.5), in world space.
		Assert.Equal(new Vector3(1.5f, 2.5f, 3.5f), mc.NearestVertexTo(new Vector3(5, 5, 5)));
		Assert.Same(push.GetComponent<SphereCollider>(), UnityMain.PixelToWorld(cam, new Vector3(960, 540, 0)).collider);
		// Built from X 10, then Y 20, then Z 30, the rotation comes back as (−10, −20, −30), hence
		// the factor of −1.
		Assert.Equal(new Vector3(10, 20, 30), UA_Math.QuaternionToEulerXYZ(Quaternion.AngleAxis(30, Vector3.forward) * Quaternion.AngleAxis(20, Vector3.up) * Quaternion.AngleAxis(10, Vector3.right)) * -1);
		// The matrix turns x into y (m10 = 1) and y into −x (m01 = −1), a quarter turn about z;
		// RotationMatrixToEulerXYZ reports it in radians with the same negated sign, −π/2.
		Matrix4x4 quarterTurnZ = Matrix4x4.identity;
		quarterTurnZ.m00 = quarterTurnZ.m11 = 0;
		quarterTurnZ.m01 = -1;
		quarterTurnZ.m10 = 1;
		Assert.Equal(new Vector3(0, 0, -Mathf.PI / 2), UA_Math.RotationMatrixToEulerXYZ(quarterTurnZ));
	}

	/// <summary>
	/// Builds a sun for a fixed date at the given hour with SyncIntensity on, the set-up both sun
	/// tests share.
	/// </summary>
	static UA_SunLight Sun(int hour)
	{
		UA_SunLight sun = Scenes.Make<UA_SunLight>("Sun");
		sun.Year = 2020; sun.Month = 6; sun.Day = 21; sun.Hour = hour;
		sun.SyncIntensity = true;
		return sun;
	}

	[Fact]
	public void SunFollowsDateTimeAndPlaceAndItsSliders()
	{
		UA_SunLight sun = Sun(12);
		sun.TimeSlider = Scenes.Make<Slider>("Time");
		sun.DateSlider = Scenes.Make<Slider>("Date");
		sun.DateTimeString = Scenes.Make<Text>("Text");
		Host.Frame();
		// Tokyo at midsummer noon: the sun stands about 77 degrees high in the south.
		Assert.InRange(sun.transform.eulerAngles.x, 76, 79);
		// The two slider checks fit a linear span from 8:00 to 18:00: (12 − 8) / 10 = 0.4, and
		// 0.75 maps back to 8 + 7.5 = 15:30.
		Assert.Equal(0.4f, sun.TimeSlider.value, 2);
		// The light is placed 100000 units back along its own forward.
		Assert.Equal(-sun.transform.forward * 100000f, sun.transform.position);
		// With SyncIntensity on, intensity is half the cosine between the light's forward and
		// straight down.
		Assert.Equal(Vector3.Dot(Vector3.down, sun.transform.forward) * 0.5f, sun.GetComponent<Light>().intensity, 3);
		// The forward vector is also published as the global shader vector lightDir.
		Assert.Equal((Vector4)sun.transform.forward, Shader.GetGlobalVector("lightDir"));

		// Moving the slider sets Hour and Minute on the next frame.
		sun.TimeSlider.value = 0.75f;
		Host.Frame();
		Assert.Equal(15, sun.Hour);
		Assert.Equal(30, sun.Minute);
		Assert.Equal("2020年06月21日　15時30分", sun.DateTimeString.text);

		// Changing Month and Day alone shows in the text after one frame, with the time untouched.
		sun.Month = 12;
		sun.Day = 31;
		Host.Frame();
		Assert.Equal("2020年12月31日　15時30分", sun.DateTimeString.text);
	}

	[Fact]
	public void SunAtNightShinesUpWithItsIntensityFloored()
	{
		UA_SunLight night = Sun(0);
		Host.Frame();
		// At midnight forward points upward, so Dot(down, forward) is below −0.5 and half of it
		// below −0.25; intensity is floored at 0.01 instead.
		Assert.True(night.transform.forward.y > 0.5f);
		Assert.Equal(0.01f, night.GetComponent<Light>().intensity);
	}

	[Fact]
	public void ZoneValueBlendsIntoTonemapping()
	{
		Camera cam = Scenes.Make<Camera>("Camera");
		Tonemapping tone = cam.gameObject.AddComponent<Tonemapping>();
		UA_SetTonemappingParameter set = Scenes.Make<UA_SetTonemappingParameter>("Zones");
		set.tonemapping = tone;
		// With exposure on, the blended zone value lands in exposureAdjustment.
		set.exposure = true;
		UA_ParameterBoxParent parent = set.GetComponent<UA_ParameterBoxParent>();
		parent.Param = 1;
		parent.Transition = 6;
		foreach (float size in new[] { 10f, 1f })
		{
			UA_ParameterBox box = SceneParts.Child(set.gameObject, "Box", Vector3.zero).AddComponent<UA_ParameterBox>();
			BoxCollider zone = box.gameObject.AddComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.size = Vector3.one * size;
			box.Param = size > 1 ? 3 : 5;
			box.Influence = size > 1 ? 1 : 2;
		}
		// Outside every box the value is the parent's Param of 1.
		CharacterController viewer = Scenes.Make<CharacterController>("Viewer", new Vector3(0, 0, -30));
		Host.Run(1);
		Assert.Equal(1, tone.exposureAdjustment, 3);
		// At (3, 0, 0) the viewer is inside the 10-wide box (half-width 5) but outside the 1-wide
		// one (half-width 0.5), and after 2 s exposure reads that box's Param of 3.
		viewer.transform.position = new Vector3(3, 0, 0);
		Host.Run(2);
		Assert.Equal(3, tone.exposureAdjustment, 2);
	}

	[Fact]
	public void ShaderHelpers()
	{
		LANRIVEL_TreeWind wind = Scenes.Make<LANRIVEL_TreeWind>("Wind");
		MeshRenderer water = Scenes.Make<MeshRenderer>("Water");
		Material shared = new Material((Shader)null);
		water.sharedMaterial = shared;
		LANRIVEL_UVAnimation uv = water.gameObject.AddComponent<LANRIVEL_UVAnimation>();
		uv.scrollSpeed = new Vector2(0.5f, -0.25f);
		UA_WireMode wire = Scenes.Make<UA_WireMode>("Wire");
		wire.gameObject.AddComponent<MeshRenderer>();
		Mesh box = SceneParts.BoxMesh(Vector3.one);
		box.subMeshCount = 2;
		box.SetIndices(new[] { 0, 1, 2 }, MeshTopology.Triangles, 1);
		wire.gameObject.AddComponent<MeshFilter>().sharedMesh = box;
		wire.material = new Material((Shader)null) { name = "Lines" };
		Host.Run(3);
		// Wind is a global colour, not a per-material value; its red channel follows 0.85 sin(0.75
		// t) at the current time.
		Color w = Shader.GetGlobalColor("_Wind");
		Assert.Equal(0.85f * Mathf.Sin(Time.time * 0.75f), w.r, 4);
		Assert.Equal(0.5f, w.a);
		// 3 s of scrolling at (0.5, −0.25) gives (1.5, −0.75); the expected (0.5, −0.75) fits a
		// remainder by 1 that keeps the sign.
		Vector2 offset = water.sharedMaterial.GetTextureOffset("_MainTex");
		Assert.Equal(0.5f, offset.x, 2);
		Assert.Equal(-0.75f, offset.y, 2);
		// The material first assigned keeps a zero offset, so the water's sharedMaterial is a
		// different instance once it scrolls.
		Assert.Equal(Vector2.zero, shared.GetTextureOffset("_MainTex"));
		Mesh mesh = wire.GetComponent<MeshFilter>().sharedMesh;
		// Each submesh becomes line topology with every triangle turned into its three edges, six
		// indices: triangle 0, 1, 2 gives 0-1, 1-2, 2-0.
		Assert.Equal(MeshTopology.Lines, mesh.GetTopology(0));
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 0, 0, 2, 2, 3, 3, 0 }, mesh.GetIndices(0).Take(12));
		// 72 indices is 12 triangles at six each, and submesh 1's single triangle becomes six.
		Assert.Equal(72, mesh.GetIndices(0).Length);
		Assert.Equal(new[] { 0, 1, 1, 2, 2, 0 }, mesh.GetIndices(1));
		// The material set on the component is the one the renderer draws with.
		Assert.Same(wire.material, wire.GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void TreesGetDissolveMaterialsAndFarOnesAreHidden()
	{
		// The fly-mode player at the origin is the point tree distances are measured from.
		UA_PlayerController pc = Scenes.Player(UA_PLAYERCONTROLMODE.FLY, Vector3.zero);
		UA_TreeGroup group = Scenes.Make<UA_TreeGroup>("Trees");
		Material leaf = new Material((Shader)null) { name = "Leaf" }, bark = new Material((Shader)null) { name = "Bark" };
		Tree[] trees = new Tree[2];
		for (int i = 0; i < 2; i++)
		{
			trees[i] = SceneParts.Child(group.gameObject, "Tree" + i, new Vector3(i * 100, 0, 0)).AddComponent<Tree>();
			trees[i].gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { bark, leaf };
		}
		// SetShader gives each tree copies of its materials, named with _Inst and kept in order,
		// and the leaf copy moves to the dissolve shader.
		group.SetShader();
		Host.Frame();
		Material[] used = trees[0].GetComponent<MeshRenderer>().sharedMaterials;
		Assert.Equal(new[] { "Bark_Inst", "Leaf_Inst" }, used.Select(m => m.name));
		Assert.Equal("DissolveNature/Tree Creator Leaves Fast Optimized Dissolve", used[1].shader.name);
		Assert.Equal(70, used[0].GetFloat("_MinDist"));
		// The tree at the player's position shows while the one 100 away is hidden; moving the
		// player to x = 100 swaps them on the next frame.
		Assert.True(trees[0].gameObject.activeSelf);
		Assert.False(trees[1].gameObject.activeSelf);
		pc.transform.position = new Vector3(100, 0, 0);
		Host.Frame();
		Assert.False(trees[0].gameObject.activeSelf);
		Assert.True(trees[1].gameObject.activeSelf);
	}

	[Fact]
	public void TreeCaptureWritesAPngWithATransparentBackground()
	{
		UA_TreeCaptureCamera capture = Scenes.Make<UA_TreeCaptureCamera>("Capture");
		GameObject tree = GameObject.CreatePrimitive(PrimitiveType.Cube);
		// The cube is 4 tall, and the capture camera's orthographicSize of 2 is half that, framing
		// the tree's full height.
		tree.transform.localScale = new Vector3(1, 4, 1);
		Host.Frame();
		// The PNG goes to a fresh temporary folder.
		string file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "tree.png");
		capture.Render(tree.transform, file, true);
		Assert.Equal(2, capture.GetComponent<Camera>().orthographicSize);
		Texture2D png = new Texture2D(1, 1);
		Assert.True(png.LoadImage(File.ReadAllBytes(file)));
		Assert.Equal(512, png.width);
		// A pixel off the tree keeps alpha 0 with colour (128, 255, 128).
		Assert.Equal(new Color32(128, 255, 128, 0), (Color32)png.GetPixel(100, 100));
	}

	[Fact]
	public void DilationSpreadsColourIntoTransparentNeighbours()
	{
		UA_TreeCaptureCamera capture = Scenes.Make<UA_TreeCaptureCamera>("Capture");
		Host.Frame();
		// A fully transparent 512 by 512 texture with one opaque red pixel at (10, 10).
		Texture2D tex = new Texture2D(512, 512);
		for (int x = 0; x < 512; x++) for (int y = 0; y < 512; y++) tex.SetPixel(x, y, new Color(0, 0, 0, 0));
		tex.SetPixel(10, 10, new Color(1, 0, 0, 1));
		// Dilate fills transparent pixels next to coloured ones with that colour and alpha 0.1.
		capture.Dilate(tex, false);
		// Filled pixels feed the next ones in the pass, so a forward pass runs on to the right.
		Assert.Equal(new Color(1, 0, 0, 0.1f), tex.GetPixel(9, 11));
		Assert.Equal(new Color(1, 0, 0, 0.1f), tex.GetPixel(300, 10));
		Assert.Equal(0, tex.GetPixel(8, 10).a);
		// The reverse pass reaches leftward to x = 8 and on to x = 1, while the source pixel keeps
		// alpha 1.
		capture.Dilate(tex, true);
		Assert.Equal(0.1f, tex.GetPixel(8, 10).a);
		Assert.Equal(0.1f, tex.GetPixel(1, 10).a);
		Assert.Equal(1, tex.GetPixel(10, 10).a);
	}
}
