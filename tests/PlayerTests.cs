/*
 * Drives UA_PlayerController in each control mode through scripted mouse, wheel and UI-hover input
 * from Host and Scenes.Drag, then reads back the input axes, the body transform and HeadTransform
 * after frames or seconds have run. Further tests press camera-animation buttons, run an auto-play
 * command list that captures frames and quits, and check the Halton sequence. Drag offsets are
 * fractions of a 1920 by 1080 screen around Centre, so 192 px is 0.1 of the width and 108 px 0.1
 * of the height. xUnit builds a new instance per test, so Host.Clear runs before each.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Mode = UA_PLAYERCONTROLMODE;

public class PlayerTests
{
	public PlayerTests() { Host.Clear(); }

	/// <summary>
	/// Screen centre, where most drags start.
	/// </summary>
	static readonly Vector3 Centre = new Vector3(960, 540, 0);

	[Fact]
	public void MouseInputReportsTheDragAsAScreenFractionUnlessPressedOverTheUI()
	{
		UA_PlayerController pc = Scenes.Player(Mode.FLY, Vector3.zero);
		// A 192-pixel drag to the right with the left button reads as 0.1 on the LEFT axis.
		Scenes.Drag(0, Centre, Centre + new Vector3(192, 0, 0), 0.1f);
		UA_AxisInfo left = pc.GetComponent<UA_PlayerInput>().m_AxisInfo[(int)UA_INPUTAXIS.LEFT];
		Assert.True(left.m_EnableAxis);
		Assert.Equal(0.1f, left.m_AxisValue.x, 4);
		// A press and release of another button leave the held one dragging from that press.
		Host.SetMouseButton(1, true);
		Host.Frame();
		Host.MousePosition = Centre + new Vector3(384, 0, 0);
		Host.SetMouseButton(1, false);
		Host.Frame();
		Assert.Equal(0.1f, left.m_AxisValue.x, 4);
		// With the pointer over the UI, a fresh press leaves the axis off.
		Host.SetMouseButton(0, false);
		Host.Frame();
		Host.PointerOverUI = true;
		Scenes.Drag(0, Centre, Centre + new Vector3(192, 0, 0), 0.1f);
		Assert.False(left.m_EnableAxis);
	}

	[Fact]
	public void FlyModeLeftDragMovesForwardAndYawsAndEasesOut()
	{
		UA_PlayerController pc = Scenes.Player(Mode.FLY, new Vector3(0, 10, 0));
		// A drag of (192, 108) held for 1 s moves the body forward and yaws it slightly while its
		// height stays 10.
		Scenes.Drag(0, Centre, Centre + new Vector3(192, 108, 0), 1);
		Assert.True(pc.transform.position.z > 0.5f);
		Assert.Equal(10, pc.transform.position.y, 3);
		Assert.InRange(pc.transform.eulerAngles.y, 0.3f, 5);
		// After release the motion eases out, covering between 0.01 and 0.5 more over 2 s rather
		// than stopping dead or carrying on.
		Host.SetMouseButton(0, false);
		Vector3 released = pc.transform.position;
		Host.Run(2);
		Assert.InRange((pc.transform.position - released).magnitude, 0.01f, 0.5f);
	}

	[Fact]
	public void PitchStopsEightyDegreesFromLevel()
	{
		UA_PlayerController pc = Scenes.Player(Mode.FLY, Vector3.zero);
		// With 回転速度 at 100, a 540-pixel drag held 4 s asks for far more pitch than allowed; the
		// head stops at −80, read as 280, and the opposite drag stops at +80.
		pc.回転速度 = 100;
		Scenes.Drag(1, Centre, Centre + new Vector3(0, 540, 0), 4);
		Assert.Equal(280, pc.HeadTransform.eulerAngles.x, 0);
		Host.SetMouseButton(1, false);
		Host.Frame();
		Scenes.Drag(1, Centre, Centre - new Vector3(0, 540, 0), 6);
		Assert.Equal(80, pc.HeadTransform.eulerAngles.x, 0);
	}

	[Fact]
	public void WalkModeFallsOntoAColliderAndRidesIt()
	{
		Scenes.Ground();
		GameObject platform = Scenes.Box("Platform", new Vector3(0, 0.5f, 0), new Vector3(4, 1, 4));
		UA_PlayerController pc = Scenes.Player(Mode.WALK, new Vector3(0, 5, 0));
		pc.歩行時コリジョンレイヤー = -1;
		// Dropped from y = 5, the player settles with its position 1 to 1.1 above the platform top
		// at y = 1.
		Host.Run(2);
		Assert.InRange(pc.transform.position.y, 2, 2.1f);
		for (int f = 0; f < 60; f++)
		{
			// The platform moves one unit over 60 frames and carries the player with it, still on
			// top.
			platform.transform.position += new Vector3(1f / 60, 0, 0);
			Host.Frame();
		}
		Assert.InRange(pc.transform.position.x, 0.9f, 1.1f);
		Assert.InRange(pc.transform.position.y, 2, 2.1f);
		for (int f = 0; f < 120; f++)
		{
			// 120 frames of 0.25 degrees turn the platform 30 degrees, and the player's yaw turns
			// with it.
			platform.transform.Rotate(0, 15f / 60, 0);
			Host.Frame();
		}
		Assert.Equal(30, pc.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void OrbitModeTurnsAboutTheViewedPointPansByItsDistanceAndZooms()
	{
		Scenes.Ground();
		UA_PlayerController pc = Scenes.Player(Mode.ORBIT, new Vector3(0, 10, -10));
		pc.回転速度 = 100;
		// Pitched 45 degrees down from about (0, 10, −10), the head looks at the ground near the
		// origin, about 14 away.
		pc.HeadTransform.localRotation = Quaternion.Euler(45, 0, 0);
		UA_CenterDistanceEffect centre = pc.HeadTransform.GetComponent<UA_CenterDistanceEffect>();
		// 384 px is a fifth of the width; at 回転速度 100 that is 20 degrees of yaw about the viewed
		// ground point, which stays at y = 0 and CenterDistance from the head.
		Scenes.Drag(1, Centre, Centre + new Vector3(384, 0, 0), 1);
		float distance = centre.CenterDistance;
		Assert.Equal(0, centre.CenterPosition.y, 3);
		Assert.Equal(distance, (pc.HeadTransform.position - centre.CenterPosition).magnitude, 2);
		Assert.InRange(pc.transform.eulerAngles.y, 19, 21);
		Host.SetMouseButton(1, false);
		Host.Frame();

		Vector3 before = pc.transform.position;
		// A 192-pixel pan moves the body a tenth of CenterDistance, so panning scales with how far
		// the viewed point is.
		Scenes.Drag(0, Centre, Centre + new Vector3(192, 0, 0), 1);
		Assert.Equal(distance * 0.1f, (pc.transform.position - before).magnitude, 1);
		Host.SetMouseButton(0, false);
		Host.Run(1.5f);

		centre.UpdateDistance();
		float far = centre.CenterDistance;
		// Scrolling 0.1 for 0.2 s zooms in, cutting the distance to the centre by more than a
		// tenth.
		Host.SetAxis("Mouse ScrollWheel", 0.1f);
		Host.Run(0.2f);
		Host.SetAxis("Mouse ScrollWheel", 0);
		Host.Run(1);
		centre.UpdateDistance();
		Assert.True(centre.CenterDistance < far * 0.9f);

		// An orbit pressed away from the centre keeps the point under the cursor where it was.
		Camera cam = pc.HeadTransform.GetComponent<Camera>();
		Vector3 press = new Vector3(1440, 400, 0);
		RaycastHit hit;
		Assert.True(Physics.Raycast(cam.ScreenPointToRay(press), out hit));
		float depth = cam.WorldToScreenPoint(hit.point).z;
		Scenes.Drag(1, press, press + new Vector3(300, 0, 0), 1);
		Vector3 seen = cam.WorldToScreenPoint(hit.point);
		// 300 more pixels add 300 / 1920 × 100 ≈ 15.6 degrees to the earlier 20, about 35.6.
		Assert.InRange(pc.transform.eulerAngles.y, 34, 36);
		Assert.Equal(press.x, seen.x, 0);
		Assert.Equal(press.y, seen.y, 0);
		Assert.Equal(depth, seen.z, 1);
	}

	[Fact]
	public void GodModeMovesOnlyWhileTimeStands()
	{
		UA_PlayerController pc = Scenes.Player(Mode.GOD, Vector3.zero);
		// In GOD mode a drag at normal time speed leaves the body in place.
		Scenes.Drag(0, Centre, Centre + new Vector3(0, 108, 0), 1);
		Assert.Equal(0, pc.transform.position.z, 3);
		// With the button still held, timeScale 0 lets the same drag move the body about one unit
		// in one second.
		Time.timeScale = 0;
		Host.Run(1);
		Assert.InRange(pc.transform.position.z, 0.9f, 1.1f);
	}

	[Fact]
	public void CameraAnimationPlaysPausesReversesDrivesAndJumps()
	{
		UA_PlayerController pc = Scenes.Player(Mode.FLY, Vector3.zero);
		Animation path = Scenes.Mover("CameraPath", 4, 20);
		UA_PlayAnimation play = Scenes.Make<UA_PlayAnimation>("Play");
		play.CameraAnimation = path;
		UA_AnimationCommand pause = Scenes.Make<UA_AnimationCommand>("Pause");
		pause.command = UA_AnimationCommand.Command.Pause;
		UA_AnimationCommand reverse = Scenes.Make<UA_AnimationCommand>("Reverse");
		reverse.command = UA_AnimationCommand.Command.ReversePlay;
		Transform view = new GameObject("View").transform;
		view.position = new Vector3(10, 5, 0);
		view.rotation = Quaternion.Euler(20, 90, 0);
		UA_JumpTo jumpTo = Scenes.Make<UA_JumpTo>("JumpTo");
		jumpTo.CameraPos = view;
		UA_Jump jump = Scenes.Make<UA_Jump>("Jump");
		jump.CameraPos = path.transform;
		Host.Frame();
		// The head sits at the eye level above the body: 1.5 - (2 / 2 + 0.08).
		Assert.Equal(0.42f, pc.HeadTransform.localPosition.y, 4);

		play.GetComponent<Button>().onClick.Invoke();
		Host.Run(1);
		// After 1 s of Play the head is near z = 5, and Pause then holds it there.
		Assert.InRange(pc.HeadTransform.position.z, 4.5f, 5.5f);
		pause.GetComponent<Button>().onClick.Invoke();
		float paused = pc.HeadTransform.position.z;
		Host.Run(1);
		Assert.Equal(paused, pc.HeadTransform.position.z, 3);
		// Reverse for 0.5 s carries the head 2 to 3 units back.
		reverse.GetComponent<Button>().onClick.Invoke();
		Host.Run(0.5f);
		Assert.InRange(pc.HeadTransform.position.z, paused - 3, paused - 2);

		// Jump puts the head on the path's transform within one frame.
		jump.GetComponent<Button>().onClick.Invoke();
		Host.Frame();
		Assert.True((pc.HeadTransform.position - path.transform.position).magnitude < 0.01f);

		// In DriveMode the path moves the head while a yaw set by hand is kept.
		play.DriveMode = true;
		play.GetComponent<Button>().onClick.Invoke();
		Host.Frame();
		pc.HeadTransform.localRotation = Quaternion.Euler(0, 30, 0);
		Host.Run(1);
		Assert.InRange(pc.HeadTransform.position.z, 4.5f, 5.5f);
		Assert.Equal(30, pc.HeadTransform.localEulerAngles.y, 1);

		// JumpTo glides the head to the view's position and rotation over up to 3 s rather than
		// snapping.
		jumpTo.GetComponent<Button>().onClick.Invoke();
		Host.Run(3);
		Assert.True((pc.HeadTransform.position - view.position).magnitude < 0.05f);
		Assert.True(Quaternion.Angle(pc.HeadTransform.rotation, view.rotation) < 1);
	}

	[Fact]
	public void AutoPlayRunsItsCommandsInOrderWithChainedDelaysCapturesAndQuits()
	{
		string dir = Directory.CreateTempSubdirectory().FullName;
		Host.DataPath = Path.Combine(dir, "data");
		// A 32 by 18 screen for the captured frames.
		Host.SetScreen(32, 18);
		UA_PlayerController pc = Scenes.Player(Mode.FLY, Vector3.zero);
		Animation camera = Scenes.Mover("CameraPath", 2, 10);
		Animation door = Scenes.Mover("Door", 1, 3);
		door.transform.position = new Vector3(50, 0, 0);
		Button bell = Scenes.Make<Button>("Bell");
		// rung records when the bell is pressed, −1 until then.
		float rung = -1;
		bell.onClick.AddListener(() => rung = Time.time);
		UA_AutoPlayCommandList list = Scenes.Make<UA_AutoPlayCommandList>("Commands");
		list.CommandList = new System.Collections.Generic.List<UA_AutoPlayCommand>
		{
			new UA_AutoPlayCommand { type = UA_AutoPlayCommand.CommandType.CameraAnimation, Anim = camera },
			new UA_AutoPlayCommand { type = UA_AutoPlayCommand.CommandType.ObjectAnimation, Anim = door, Delay = 1 },
			new UA_AutoPlayCommand { type = UA_AutoPlayCommand.CommandType.PressButton, button = bell, Delay = 0.5f, DelayFromPrevious = true },
		};
		UA_AutoPlay auto = Scenes.Make<UA_AutoPlay>("AutoPlay");
		auto.Commands = new System.Collections.Generic.List<UA_AutoPlayCommandList> { list };
		auto.Capture = true;
		auto.SkipFrame = 1;

		float doorStarted = -1;
		// f == 0 lets the first frame run before isPlaying can be true, and 180 frames caps the
		// run.
		for (int f = 0; f < 30 * 6 && auto.isPlaying | f == 0; f++)
		{
			Host.Frame();
			if (doorStarted < 0 && door.isPlaying) doorStarted = Time.time;
			if (Time.time > 0.1f && Time.time < 1.9f) Assert.InRange(pc.HeadTransform.position.z, 0.1f, 10);
		}
		// The door starts about 3 s in and the bell about 0.5 s after it, since DelayFromPrevious
		// counts the bell's delay from the door's start.
		Assert.InRange(doorStarted, 3, 3.2f);
		Assert.InRange(rung, 3.5f, 3.7f);
		Assert.False(auto.isPlaying);
		// Once the list is done, auto-play stops and calls quit.
		Assert.True(Host.QuitCalled);
		Host.Run(1);
		// The door animation plays on to its end after auto-play has stopped.
		Assert.Equal(3, door.transform.position.z, 3);
		// Captures land in MovieCapture under the data path, numbered from shot_0000.png, more
		// than 90 of them.
		string[] shots = Directory.GetFiles(Path.Combine(dir, "data", "MovieCapture")).Select(Path.GetFileName).Where(n => n.StartsWith("shot_")).OrderBy(n => n).ToArray();
		Assert.True(shots.Length > 90);
		Assert.Equal("shot_0000.png", shots[0]);
	}

	[Fact]
	public void HaltonValues()
	{
		// Index 1 gives (1/3, 1/2), so x uses base 3 and y base 2; index 5 is 12 in base 3,
		// mirrored to 0.21 = 2/3 + 1/9 = 7/9, and 101 in base 2, mirrored to 0.101 = 0.625.
		Assert.Equal(new Vector2(1 / 3f, 0.5f), UA_Sequence.HaltonSequence(1, 8));
		Assert.Equal(7 / 9f, UA_Sequence.HaltonSequence(5, 8).x, 5);
		Assert.Equal(0.625f, UA_Sequence.HaltonSequence(5, 8).y, 5);
	}
}
