/*
 * Drives a Unity car along a waypoint path. Each Update first checks whether the car must be
 * reset, stopped or moved onto another path. It then sets a target speed through the speed
 * controller, steers toward a point ahead on the path, and may start or undo a lane change.
 * Progress is held in CurrentDestIndex, whose setter also recomputes mileage_pathPoint, so that
 * mileage (distance along the path) can be compared with the signal distances stored on the path.
 * Awake caches components and scans the scene once for other cars and traffic-light walls, and
 * Start then places the car at startIndex and starts driving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The controller, rigidbody and speed controller are required because Awake and the per-frame code
/// call them directly.
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/AI/Car AI")]
[RequireComponent(typeof(LANRIVEL_CarController), typeof(Rigidbody), typeof(LANRIVEL_CarSpeedController))]
public class LANRIVEL_CarAI : MonoBehaviour
{
	/// <summary>
	/// RESET hides the car, parks it at waypoint 0 and queues it in the path's WaitCarList; STOP
	/// halts it in place; OK lets Update drive.
	/// </summary>
	private enum StatusCode { RESET, OK, STOP }
	/// <summary>
	/// Outcome of the latest lane-change attempt, kept in LC_reason for the debug label; GIVE_UP is
	/// written when a change is reverted.
	/// </summary>
	private enum LC_CancelCode { UNDEFINED, NOT_READY, NO_LANE, NO_INDEX, SPEED_DOWN, NEAR_SIGNAL, SAMELANE_SLOWCAR, CAR_EXIST_DEST, SUCCESS, GIVE_UP }
	/// <summary>
	/// Behaviour chosen once the last waypoint is passed and the path has no continueLane.
	/// </summary>
	public enum LoopModeCode { NO_LOOP, RESET_POSITION, LOOP }

	// -- Main Properties -------------

	public LANRIVEL_CarPath path;
	/// <summary>
	/// Target speed given to the speed controller when nothing is detected ahead, and the upper cap
	/// in the follow-speed formula.
	/// </summary>
	public float maxSpeed = 10.0f;
	/// <summary>
	/// Degrees per second the steering angle may change; for example, 30 at 50 fps allows 0.6
	/// degree per frame.
	/// </summary>
	public float steeringSpeed = 30.0f;
	public bool DrawGuiText;
	/// <summary>
	/// Waypoint where Start places the car; it is also the look-ahead origin for gizmos while
	/// isEditMode is true.
	/// </summary>
	public int startIndex;
	public bool laneChange;
	public LoopModeCode LoopMode = LoopModeCode.RESET_POSITION;
	/// <summary>
	/// Used only while CurrentDestIndex is 0: waypoint 0 counts as reached once the front tire is
	/// closer than this.
	/// </summary>
	public float arriveDistance = 1.0f;
	/// <summary>
	/// Seconds the car may stay tilted beyond 60 degrees before CheckStatus requests a reset.
	/// </summary>
	public float resetTime = 2.0f;

	public bool isDetectOther = true;
	/// <summary>
	/// Length of the look-ahead line drawn by OnDrawGizmosSelected.
	/// </summary>
	public float detectDistance = 5.0f;
	/// <summary>
	/// Gap kept to the obstacle ahead; SetSpeedWhenDetectOther adds relativeSpeed / 2.5 to it.
	/// </summary>
	public float stopDistance = 2.0f;

	/// <summary>
	/// Seconds between lane-change attempts; TryChangeLane accumulates frame time and tries only
	/// once this much has built up.
	/// </summary>
	public float LC_Frequency = 10.0f;
	/// <summary>
	/// Radius of the overlap spheres used to look for nearby cars and signals before and during a
	/// lane change.
	/// </summary>
	public float LC_SearchRadius = 10.0f;

	// -- Private Properties -------------

	private StatusCode currentStatus;
	private bool isEnabled = true;

	private LANRIVEL_CarController controller;
	private LANRIVEL_CarSpeedController spController;
	private Projector[] projectorList;
	/// <summary>
	/// Set by StartAnim and cleared by StopAnim; Update does nothing while it is false.
	/// </summary>
	private bool isPlaying;
	private int _currentDestIndex;
	/// <summary>
	/// Largest non-wheel collider extents per axis in the car's unrotated pose, measured once in
	/// Awake.
	/// </summary>
	private Vector3 ColliderSize = Vector3.zero;

	/// <summary>
	/// Signals farther ahead than this are ignored.
	/// </summary>
	private float detectSignalDistance = 30.0f;
	/// <summary>
	/// SetSpeed reruns obstacle detection only after this many seconds of accumulated fixed time
	/// steps.
	/// </summary>
	private float detectInterval = 0.2f;

	private float ang_dest;
	private float desiredSteeringAngle = 0;
	private float desiredSpeed;
	/// <summary>
	/// Seconds the car has been tilted past 60 degrees without a break.
	/// </summary>
	private float overturnTime;
	private MeshRenderer[] renderers;
	private Collider[] colliders;
	/// <summary>
	/// Horizontal distance from the front tire center to the body's front face, measured by raycast
	/// in Awake.
	/// </summary>
	private float frontDistance = 0;

	private bool isChangingLane;
	/// <summary>
	/// Path the car was on before the current lane change; GiveUpChangeLane restores it.
	/// </summary>
	private LANRIVEL_CarPath prevLane;
	private LC_CancelCode LC_reason = LC_CancelCode.UNDEFINED;
	private float LC_TimeCount;
	/// <summary>
	/// float.MaxValue means no obstacle is tracked, and the debug label then shows a placeholder.
	/// </summary>
	private float relativeSpeed = float.MaxValue;
	/// <summary>
	/// Holds up to the last 10 per-call speed differences, averaged into accRate.
	/// </summary>
	private List<float> speedList = new List<float>();
	/// <summary>
	/// True until Start runs, so editor gizmo look-ahead begins at startIndex instead of
	/// CurrentDestIndex.
	/// </summary>
	private bool isEditMode = true;
	private float detectTimeTemp;

	private float accRate;
	private float prevSpeed;

	/// <summary>
	/// Summed segment lengths up to the previous waypoint; recomputed whenever CurrentDestIndex is
	/// set.
	/// </summary>
	private float mileage_pathPoint;
	/// <summary>
	/// Distance travelled along the current path, compared against path.WallDistList to find the
	/// next signal.
	/// </summary>
	private float mileage;

	/// <summary>
	/// Every other car AI present at Awake; cars created later are not in it.
	/// </summary>
	private List<LANRIVEL_CarAI> aiList = null;
	private List<LANRIVEL_TrafficLightWall> signals = null;

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		// Hiding the car turns off gravity, rendering and projectors and turns its colliders into
		// triggers, so it no longer collides physically; enabling the car restores all of these.
		set
		{
			GetComponent<Rigidbody>().useGravity = value;
			// renderers and colliders are filled in Awake, so this setter cannot be used before
			// Awake has run.
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = value;
			}
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].isTrigger = !value;
			}
			for (int i = 0; projectorList != null && i < projectorList.Length; i++)
			{
				projectorList[i].enabled = value;
			}
			isEnabled = value;
		}
	}
	public bool IsChangingLane
	{
		get
		{
			return isChangingLane;
		}
	}

	public int CurrentDestIndex
	{
		get
		{
			return _currentDestIndex;
		}
		// The setter also rebuilds mileage_pathPoint as the sum of LengthList over segments before
		// the previous waypoint. For example, a value of 3 gives prevIndex 2, which sums
		// LengthList[0] and LengthList[1]. A value of 0 wraps prevIndex to the last waypoint.
		set
		{
			_currentDestIndex = value;
			int prevIndex = CurrentDestIndex - 1;
			if (prevIndex < 0)
			{
				prevIndex = path.Base.waypoints.Length - 1;
			}
			mileage_pathPoint = 0;
			for (int i = 0; i < prevIndex; i++)
			{
				mileage_pathPoint += path.LengthList[i];
			}
		}
	}

	public LANRIVEL_CarController Controller
	{
		get
		{
			return controller;
		}
	}

	public float DetectSignalDistance { get { return detectSignalDistance; } }

	// -- Events  -------------

	void Awake()
	{
		controller = GetComponent<LANRIVEL_CarController>();
		spController = GetComponent<LANRIVEL_CarSpeedController>();
		projectorList = GetComponentsInChildren<Projector>();
		renderers = GetComponentsInChildren<MeshRenderer>();
		colliders = GetComponentsInChildren<Collider>();

		// Awake throws, reporting both counts and the object name, unless the car has at least one
		// mesh renderer and one collider.
		if (renderers.Length == 0 || colliders.Length == 0)
			throw new Exception("RendererとColliderの取得に失敗しました。" + renderers.Length + " : " + colliders.Length + " : " + transform.name);

		// Both measurements use the car's own colliders and the controller's front tire position,
		// so they depend on the components cached above.
		frontDistance = GetFrontDistanceToTireCenter();
		ColliderSize = GetColliderSize();

		// The list is per instance, so each car performs its own scene scan.
		if (aiList == null)
		{
			aiList = new List<LANRIVEL_CarAI>();
			UnityEngine.Object[] objList = FindObjectsOfType(typeof(LANRIVEL_CarAI));
			for (int i = 0; i < objList.Length; i++)
			{
				LANRIVEL_CarAI ai = (LANRIVEL_CarAI)objList[i];
				// Itself is excluded so detection never reports its own body.
				if (ai.transform != transform)
				{
					aiList.Add(ai);
				}
			}
		}

		if (signals == null)
		{
			signals = new List<LANRIVEL_TrafficLightWall>();
			UnityEngine.Object[] objList = FindObjectsOfType(typeof(LANRIVEL_TrafficLightWall));
			for (int i = 0; i < objList.Length; i++)
			{
				LANRIVEL_TrafficLightWall ts = (LANRIVEL_TrafficLightWall)objList[i];
				signals.Add(ts);
			}
		}
	}

	void Start()
	{
		isEditMode = false;

		// Placing the car sets CurrentDestIndex, which must be done before StartAnim begins
		// driving.
		SetPosition(startIndex);
		StartAnim();

	}


	void Update()
	{
		if (!gameObject.activeInHierarchy || !IsEnabled || !isPlaying)
		{
			return;
		}


		currentStatus = CheckStatus();

		if (currentStatus == StatusCode.RESET)
		{
			// The car is hidden, stopped and parked at waypoint 0 of the current path (which
			// CheckStatus may just have switched to resetLane), then queued once; it stays hidden
			// until ResetPosition re-enables it.
			IsEnabled = false;
			StopAnim();
			SetPosition(0);
			if (!path.WaitCarList.Contains(this))
			{
				path.WaitCarList.Add(this);
			}
			return;
		}
		else if (currentStatus == StatusCode.STOP)
		{
			StopAnim();
			return;
		}

		// Speed and steering are computed for the current path first; a lane change may then
		// switch path and CurrentDestIndex for the next frame, and GiveUpChangeLane may revert it
		// at once.
		SetSpeed();	
		SetSteering();
		LC_reason = TryChangeLane();
		GiveUpChangeLane();
	
		int prevIndex = CurrentDestIndex - 1;
		if (prevIndex < 0)
		{// 周回路のとき
			// When heading to waypoint 0, mileage is the negative distance remaining, so 3 m away
			// gives -3; coming within arriveDistance advances to index 1 and ends any lane change.
			float d = (path.Base.waypoints.GetWorldPos(0, path.transform) - controller.TireCenterFront).magnitude;
			mileage = d * -1;
			if (d < arriveDistance)
			{
				CurrentDestIndex++;
				isChangingLane = false;
				prevLane = null;
			}
		}
		else
		{
			Vector3 prevPos = path.Base.waypoints.GetWorldPos(prevIndex, path.transform);
			Vector3 tirePos = controller.TireCenterFront;
			float d = (prevPos - tirePos).magnitude;
			// Mileage is the path length up to the previous waypoint plus the straight distance
			// from it, so a mileage_pathPoint of 50 and 4 m past the waypoint gives 54.
			mileage = mileage_pathPoint + d;
			// The waypoint counts as passed once the front tire is past the previous point and farther
			// from it than the segment is long, not when it comes within arriveDistance.
			if (d > path.LengthList[prevIndex] && Vector3.Dot(tirePos - prevPos, transform.forward) > 0)
			{
				// Passing a waypoint completes any lane change, so GiveUpChangeLane no longer acts
				// on it.
				CurrentDestIndex++;
				isChangingLane = false;
				prevLane = null;
			}
		}
	}


	void OnGUI()
	{
		if (!DrawGuiText) return;

		// The label is anchored half a metre above the car's measured height.
		Vector3 worldPos = transform.position + Vector3.up * (ColliderSize.y + 0.5f);
		Vector3 viewportPos = Camera.main.WorldToViewportPoint(worldPos);
		// A negative z means the point is behind the camera.
		if (viewportPos.z < 0)
		{
			return;
		}
		if (viewportPos.x < 0
			|| viewportPos.x > 1
		    || viewportPos.y < 0
		    || viewportPos.y > 1)
		{
			return;
		}
		Vector3 distCenter = Camera.main.WorldToScreenPoint(worldPos);
		float x = distCenter.x;
		// GUI y grows downward while screen y grows upward, hence the flip.
		float y = Screen.height - distCenter.y;
		
		
		string str_relativeSpd = "目標物なし";
		if (relativeSpeed != float.MaxValue)
		{
			str_relativeSpd = relativeSpeed.ToString("F2");
		}
		
		// Shows the last lane-change result, the tracked obstacle's relative speed, the desired
		// speed, the actual speed and the acceleration.
		string text = "理由："
			+ LC_reason.ToString()
				+ "\n対象：" + str_relativeSpd
				+ "\n理想速度：" + desiredSpeed
				+ "\n速度：" + GetComponent<Rigidbody>().velocity.magnitude.ToString("0.00")
				+ "\n加速度：" + accRate.ToString("F2")
			;
		
		GUI.Label(new Rect(x, y, 200, 150), text);
	}

	void OnDrawGizmosSelected()
	{
		// https://docs.unity3d.com/ScriptReference/Gizmos.html
		// https://unity3d.com/jp/learn/tutorials/topics/scripting/leveraging-gizmos
		// https://docs.unity3d.com/ja/current/ScriptReference/MonoBehaviour.OnDrawGizmos.html


		if (controller == null)
		{
			// Gizmos can be drawn in the editor before Awake, so the controller is looked up here
			// when missing.
			controller = GetComponent<LANRIVEL_CarController>();
		}

		// Path Base
		if (path && path.Base.waypoints.Length >= 2)
		{
			for (int i = 0; i < path.Base.waypoints.Length; i++)
			{
				Gizmos.DrawCube(path.Base.waypoints.GetWorldPos(i, path.transform), new Vector3(0.5f, 0.5f, 0.5f));
			}
			for (int i = 0; i < path.Base.waypoints.Length - 1; i++)
			{
				Gizmos.DrawLine(path.Base.waypoints.GetWorldPos(i, path.transform), path.Base.waypoints.GetWorldPos(i + 1, path.transform));
			}
			if (startIndex >= 0 && startIndex < path.Base.waypoints.Length)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(path.Base.waypoints.GetWorldPos(startIndex, path.transform), 0.5f);
			}
		}


		// 前面ラインの描画

		Vector3 distantPos = GetDestPos(detectDistance);
		// Line from the car's front face to a point detectDistance along the path (at least 5 m,
		// because GetDestPos clamps it).
		Gizmos.DrawLine(controller.TireCenterFront + transform.forward * frontDistance, distantPos);

		// 1秒後の目標点の描画
		Vector3 prefHitPos = GetDestPos(controller.Speed / 2);
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(prefHitPos, 0.5f);
	}

	// -- Public Methods -------------


	public void StartAnim()
	{
		// A path with at least two waypoints is required, because heading and path extrapolation
		// read pairs of waypoints.
		if (!path || path.Base.waypoints.Length < 2)
		{
			throw new Exception("パスが設定されていません。：" + transform.name);
		}
		isPlaying = true;
	}

	public void StopAnim()
	{
		// Update stays idle until StartAnim is called again.
		isPlaying = false;
		transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
		transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		spController.DesiredSpeed = 0;
	}

	public void SetPosition(int idx)
	{
		// With no path or no waypoints this is a silent no-op; an out-of-range index throws
		// instead.
		if (!path || path.Base.waypoints.Length == 0)
		{
			return;
		}

		if (idx < 0 || idx > path.Base.waypoints.Length - 1)
		{
			throw new Exception("位置を設定できません。インデックス：" + idx + "　長さ：" + path.Base.waypoints.Length);
		}
		
		// 角度を設定する
		double ang_old;
		// The last waypoint takes the heading of the final segment and stays its own target; any
		// other index faces the next waypoint and targets it.
		if (idx == path.Base.waypoints.Length - 1)
		{
			Vector3 nextPos = path.Base.waypoints.GetWorldPos(idx, path.transform);
			Vector3 prevPos = path.Base.waypoints.GetWorldPos(idx - 1, path.transform);
			ang_old = GetAngle(nextPos.x - prevPos.x, nextPos.z - prevPos.z);
		}
		else
		{
			Vector3 nextPos = path.Base.waypoints.GetWorldPos(idx + 1, path.transform);
			Vector3 prevPos = path.Base.waypoints.GetWorldPos(idx, path.transform);
			ang_old = GetAngle(nextPos.x - prevPos.x, nextPos.z - prevPos.z);
		}
		// Only yaw is set, so pitch and roll are cleared.
		transform.eulerAngles = new Vector3(0, (float)ang_old, 0);
		
		// 位置を設定する
		transform.position = path.Base.waypoints.GetWorldPos(idx, path.transform);

		// Shifts the car horizontally so the front tire center, not the pivot, sits on the
		// waypoint.
		Vector3 dist = controller.TireCenterFront - transform.position;
		dist.y = 0;
		transform.position -= dist;

		transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
		transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		if (idx == path.Base.waypoints.Length - 1)
		{
			CurrentDestIndex = idx;
		}
		else
		{
			CurrentDestIndex = idx + 1;
		}
	}

	// -- Main Methods -------------
	

	/// <summary>相対角度を求める。
	/// Math.Atan2のような計算法
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="z">The z coordinate.</param>
	double GetAngle(float x, float z)
	{
		// Compass heading in degrees, clockwise from +z, in the range [0,360): (1,0) gives 90,
		// (0,-1) gives 180 and (-1,0) gives 270.
		Vector3 dest = new Vector3(x, 0, z);
		float ang = Vector3.Angle(Vector3.forward, dest);
		if (dest.x < 0)
		{
			ang = 360 - ang;
		}
		return ang;
	}

	/// <summary> ステアリング量
	/// ステアリング＋スピードコントローラー
	/// </summary>
	float GetDesiredSteeringAngle()
	{

		// Only an index above the waypoint count throws; an index equal to the count is accepted
		// because GetDestPos extrapolates past the last waypoint.
		if (path.Base.waypoints.Length < CurrentDestIndex)
		{
			throw new Exception("インデックスが範囲外です。：" + transform.name + "：" + CurrentDestIndex);
		}

		float ang_veh = transform.eulerAngles.y;
		// The aim point is half the current speed in metres ahead along the path, and at least 5
		// m.
		Vector3 destPos = GetDestPos(controller.Speed / 2);
		Vector3 tirePos = controller.TireCenterFront;
		ang_dest = (float)GetAngle(destPos.x - tirePos.x, destPos.z - tirePos.z);

		// Wraps the difference into [-180,180]: a target of 10 and a heading of 350 give -340,
		// then +20, which is a 20-degree turn to the right.
		float ang_delta = ang_dest - ang_veh;
		if (ang_delta > 180)
		{
			ang_delta -= 360;
		}
		if (ang_delta < -180)
		{
			ang_delta += 360;
		}

		return ang_delta;
	}

	/// <summary>
	/// Past the last waypoint, the car takes a random continueLane from index 0, or resets
	/// (switching to resetLane if one is set), or loops to index 0 and goes on with the remaining
	/// checks, or stops. Otherwise it resets after falling below -100 or after a rollover that
	/// lasts longer than resetTime.
	/// </summary>
	StatusCode CheckStatus()
	{
		if (!IsEnabled)
		{
			return StatusCode.OK;
		}

		// 最終地点への到達したとき
		if (CurrentDestIndex > path.Base.waypoints.Length - 1)
		{
			// ver. 4.1　次のLane制
			if (path.continueLane != null && path.continueLane.Length > 0)
			{
				// Integer Random.Range excludes the maximum, so any entry of continueLane can be
				// picked.
				int rand = UnityEngine.Random.Range(0, path.continueLane.Length);
				path = path.continueLane[rand];

				CurrentDestIndex = 0;
				return StatusCode.OK;
			}

			// リセット
			if (LoopMode == LoopModeCode.RESET_POSITION)
			{
				if (path.resetLane != null)
				{
					path = path.resetLane;
				}
				return StatusCode.RESET;
			}

			// ループ
			if (LoopMode == LoopModeCode.LOOP)
			{
				CurrentDestIndex = 0;
			}

			// 終了
			if (LoopMode == LoopModeCode.NO_LOOP)
			{
				return StatusCode.STOP;
			}
		}

		// コースアウトしたとき
		if (transform.position.y < -100)
		{
			return StatusCode.RESET;
		}

		// Euler angles run from 0 to 360; values above 180 are mapped to negatives so that 350
		// reads as a tilt of -10.
		float ang_x = transform.eulerAngles.x;
		float ang_z = transform.eulerAngles.z;
		if (ang_x > 180)
		{
			ang_x -= 360;
		}
		if (ang_z > 180)
		{
			ang_z -= 360;
		}
		// 横転したとき
		if (Math.Abs(ang_x) > 60 || Mathf.Abs(ang_z) > 60)
		{
			overturnTime += Time.deltaTime;
		}
		else
		{
			overturnTime = 0;
		}
		if (overturnTime > resetTime)
		{
			return StatusCode.RESET;
		}

		return StatusCode.OK;
	}

	/// <summary>
	/// Undoes what RESET did in Update: shows the car again, places it at idx and restarts driving.
	/// </summary>
	public void ResetPosition(int idx)
	{
		IsEnabled = true;
		// 現在のポジションインデックスを設定する
		SetPosition(idx);
		StartAnim();
	}

	void SetSteering()
	{
		// The steering angle moves toward the desired angle by at most steeringSpeed × deltaTime
		// per frame; for example, current 0 and desired 5 with speed 30 at 0.02 s moves it 0.6
		// this frame.
		desiredSteeringAngle = GetDesiredSteeringAngle();
		{
			if ((desiredSteeringAngle > 0 && controller.SteeringAngle < 0)
			    || (desiredSteeringAngle < 0 && controller.SteeringAngle > 0))
			{// カクつき防止のため、方向転換のときは、いったん0に戻す。
				controller.SteeringAngle = 0;
			}
			
			if (Math.Abs(desiredSteeringAngle - controller.SteeringAngle) < steeringSpeed * Time.deltaTime)
			{
				controller.SteeringAngle = desiredSteeringAngle;
			}
			else
			{
				if (desiredSteeringAngle - controller.SteeringAngle > 0)
				{
					controller.SteeringAngle += steeringSpeed * Time.deltaTime;
				}
				else
				{
					controller.SteeringAngle -= steeringSpeed * Time.deltaTime;
				}
			}
		}
	}

	void SetSpeed()
	{
		float spd = GetComponent<Rigidbody>().velocity.magnitude;

		// 加速度を求める　ver 4.3
		if (DrawGuiText)
		{
			// Keeps a rolling window of ten samples, dropping the oldest first.
			if (speedList.Count == 10)
			{
				speedList.RemoveAt(0);
			}
			speedList.Add(spd - prevSpeed);
			accRate = speedList.Sum() / (Time.fixedDeltaTime * 10);
		}
		prevSpeed = spd;

		if (isDetectOther)
		{
			// Detection runs at most once per detectInterval; between runs the method returns
			// early and the previous DesiredSpeed stays in force.
			detectTimeTemp += Time.fixedDeltaTime;
			if (detectTimeTemp < detectInterval)
			{
				return;
			}
			detectTimeTemp = 0;

			// On a detection, DetectOther has already set DesiredSpeed, so maxSpeed must not
			// overwrite it.
			if (DetectOther())
			{
				return;
			}
		}

		spController.DesiredSpeed = maxSpeed;
	}

	/// <summary>
	/// 前までの距離を返す
	/// 車の前面からフロントタイヤ中心までの水平距離を返す
	/// </summary>
	/// <returns>The front distance.</returns>
	float GetFrontDistanceToTireCenter()
	{
		Vector3 hitPos = GetFrontPos();
		Vector3 hitPos_pre = hitPos;
		// Both points are flattened to y = 0, so the result is a purely horizontal distance.
		hitPos_pre.y = 0;
		Vector3 tirePos = controller.TireCenterFront;
		tirePos.y = 0;
		return (tirePos - hitPos_pre).magnitude;
	}

	/// <summary>
	/// Raycast用のgetFrontDist
	/// 自身のコライダー検出からレイを飛ばして最短の距離を求める
	/// </summary>
	/// <returns>The front position.</returns>
	Vector3 GetFrontPos()
	{
		// A ray is cast backward from 10 m ahead of the front tire against each non-wheel collider
		// of this car; the closest hit is taken as the body's front face, and the method throws if
		// nothing is hit.
		Collider[] colis = GetComponentsInChildren<Collider>();
		Vector3 rayPos = controller.TireCenterFront + Vector3.up * 0.2f + transform.forward * 10;
		RaycastHit hit;
		bool isHit = false;
		Vector3 hitPos = Vector3.zero;
		float dist = float.MaxValue;
		for (int i = 0; i < colis.Length; i++)
		{
			if (colis[i] is WheelCollider)
			{
				continue;
			}

			if (colis[i].Raycast(new Ray(rayPos, -transform.forward), out hit, 10))
			{
				isHit = true;
				if (dist > hit.distance)
				{
					dist = hit.distance;
					hitPos = hit.point;
				}
			}
		}
		if (!isHit)
		{
			throw new Exception("前面の位置の測定に失敗しました。RayがHitしませんでした。" + transform.name);
		}

		return hitPos;
	}

	public Vector3 GetColliderSize()
	{
		Quaternion orgRot = transform.rotation;
		// Rotation is cleared temporarily so the world bounds line up with the car's own axes. The
		// result is the maximum extent per axis over the non-wheel colliders, not the size of
		// their union.
		transform.rotation = Quaternion.identity;
		Collider[] colis = GetComponentsInChildren<Collider>();
		Vector3 size = Vector3.zero;
		for (int i = 0; i < colis.Length; i++)
		{
			if (colis[i] is WheelCollider)
			{
				continue;
			}
			Bounds b = colis[i].bounds;
			if (size.x < b.size.x)
			{
				size.x = b.size.x;
			}
			if (size.y < b.size.y)
			{
				size.y = b.size.y;
			}
			if (size.z < b.size.z)
			{
				size.z = b.size.z;
			}
		}
		transform.rotation = orgRot;
		return size;
	}

	/// <summary>
	/// 障害物を検知したのならtrueを返す
	/// </summary>
	bool DetectOther()
	{

		float hitDistance;
		LANRIVEL_CarAI target;
		// DetectCarAI leaves hitDistance at float.MaxValue when no car is found, so a red or
		// yellow signal on the lane still wins the comparison below.
		bool hit = DetectCarAI(out hitDistance, out target);
		
		// もっと信号が近いなら
		if (hitDistance != -1)
		{
			float dist = DetectSignalOnLane();
			if (dist != float.MaxValue && hitDistance > dist)
			{
				hitDistance = dist;
				// A signal has no target car, so the relative speed becomes 0 and the car aims to
				// stop short of it.
				target = null;
				hit = true;
			}
		}
		
		if (!hit)
		{
			relativeSpeed = float.MaxValue;
			desiredSpeed = maxSpeed;
		}
		else
		{
			SetSpeedWhenDetectOther(hitDistance, target);
		}
		return hit;
	}

	void SetSpeedWhenDetectOther(float hitDistance, LANRIVEL_CarAI otherAI)
	{
		// 相対速度
		relativeSpeed = GetRelativeSpeed(otherAI);
		// Desired speed = min(maxSpeed, relativeSpeed + hitDistance - stopDistance - relativeSpeed
		// / 2.5). With stopDistance 2, a lead car at 5 m/s and a 10 m gap: stopDist is 4,
		// relativeDist is 6, and the sum of 11 is capped to a maxSpeed of 10. A red signal 5 m
		// away gives 3, and the value turns negative inside 2 m.
		float stopDist = stopDistance + relativeSpeed / 2.5f;
		float relativeDist = hitDistance - stopDist;
		
		// 合計
		desiredSpeed = Math.Min(maxSpeed, relativeSpeed + relativeDist);

		// 登録されていない障害物の場合
		if (hitDistance == -1)
		{
			desiredSpeed = -1;
		}

		// 速度適応
		spController.DesiredSpeed = desiredSpeed;
	}


	/// <summary>
	/// レーンチェンジを試みる
	/// 結果をLC_CancelCodeで返す（成功すればSUCCESS）
	/// </summary>
	LC_CancelCode TryChangeLane()
	{

		// レーンチェンジ準備が完了していないなら
		if (!laneChange || path.nextLane == null || path.nextLane.Length == 0 || IsChangingLane)
		{
			return LC_CancelCode.NOT_READY;
		}

		//チェックタイムに達したら
		LC_TimeCount += Time.deltaTime;
		if (LC_TimeCount < LC_Frequency)
		{
			return LC_CancelCode.NOT_READY;
		}
		LC_TimeCount = 0;

		// レーン変更先のレーンを抽出する
		List<int> safeLane_idx = new List<int>();
		// safeLane_idx holds candidate indices into nextLane, and clone lets IndexOf map a nearby
		// car's path back to that index.
		for (int i = 0; i < path.nextLane.Length; i++)
		{
			safeLane_idx.Add(i);
		}
		List<LANRIVEL_CarPath> clone = new List<LANRIVEL_CarPath>();
		for (int i = 0; i < path.nextLane.Length; i++)
		{
			clone.Add(path.nextLane[i]);
		}


		// 変更先に障害物がなければ、Laneを変更する
		Collider[] hitList = Physics.OverlapSphere(transform.position, LC_SearchRadius);
		for (int i = 0; i < hitList.Length; i++)
		{

			// 信号が近くにあるとき
			LANRIVEL_TrafficLightWall tsw = hitList[i].GetComponent<LANRIVEL_TrafficLightWall>();
			if (tsw)
			{
				return LC_CancelCode.NEAR_SIGNAL;
			}

			Rigidbody rbody = hitList[i].attachedRigidbody;
			if (!rbody || rbody == GetComponent<Rigidbody>())
			{
				continue;
			}
			LANRIVEL_CarAI other_ai = rbody.GetComponent<LANRIVEL_CarAI>();
			if (other_ai == null)
			{
				continue;
			}
			// 同じレーンの前方に遅い車がいるときは、レーンチェンジしない
			if (other_ai.path == path
				&& other_ai.CurrentDestIndex > CurrentDestIndex
				&& other_ai.controller.Speed < controller.Speed * 0.5f)
			{
				return LC_CancelCode.SAMELANE_SLOWCAR;
			}

			// リストから削除
			int idx = clone.IndexOf(other_ai.path);
			if (idx == -1)
			{
				continue;
			}
			if (safeLane_idx.Contains(idx))
			{
				safeLane_idx.Remove(idx);
			}
		}

		// 安全レーンを抽出する
		int orgLaneIdx = -1;
		if (safeLane_idx.Count > 0)
		{
			int idx = UnityEngine.Random.Range(0, safeLane_idx.Count);
			orgLaneIdx = safeLane_idx[idx];
		}

		if (orgLaneIdx == -1)
		{
			return LC_CancelCode.NO_LANE;
		}

		// レーンを変更する
		LANRIVEL_CarPath nextLane = path.nextLane[orgLaneIdx];
		LANRIVEL_PathBase nextBase = nextLane.GetComponent<LANRIVEL_PathBase>();

		// 現在地から速度の2倍以内の距離にあり、
		// 自車から20度以内で最もゴールに近いポイントへ
		int endIdx = -1;
		// Takes the highest waypoint index on the new lane that lies within twice the current
		// speed in metres and within 20 degrees of our heading, so at 8 m/s only points within 16
		// m count.
		for (int i = 0; i < nextBase.waypoints.Length; i++)
		{
			float dcn = (controller.TireCenterFront - nextBase.waypoints.GetWorldPos(i, nextLane.transform)).magnitude;
			if (dcn > controller.Speed * 2)
			{
				continue;
			}
			float ang = Vector3.Angle(transform.forward, (nextBase.waypoints.GetWorldPos(i, nextLane.transform) - controller.TireCenterFront).normalized);
			if (ang > 20)
			{
				continue;
			}
			if (i > endIdx)
			{
				endIdx = i;
			}
		}
		if (endIdx == -1)
		{
			return LC_CancelCode.NO_INDEX;
		}


		Vector3 rayDir = nextBase.waypoints.GetWorldPos(endIdx, nextLane.transform) - controller.TireCenterFront;
		float rayDist = (controller.TireCenterFront - nextBase.waypoints.GetWorldPos(endIdx, nextLane.transform)).magnitude;

		// 先行車が存在して、衝突しそうなら、LC不可
		RaycastHit[] hit2 = Physics.SphereCastAll(controller.TireCenterFront, ColliderSize.x, rayDir, rayDist);
		for (int i = 0; i < hit2.Length; i++)
		{
			Rigidbody rbody = hit2[i].collider.attachedRigidbody;
			if (!rbody)
			{
				continue;
			}
			LANRIVEL_CarAI ai = rbody.GetComponent<LANRIVEL_CarAI>();
			if (!ai)
			{
				continue;
			}

			if (ai.path == nextLane)
			{
				return LC_CancelCode.CAR_EXIST_DEST;
			}
		}

		// prevLane remembers the old path so GiveUpChangeLane can revert the change until the next
		// waypoint is passed.
		isChangingLane = true;
		prevLane = path;
		path = nextLane;
		CurrentDestIndex = endIdx;
		LC_TimeCount = 0;
		return LC_CancelCode.SUCCESS;
	}

	/// <summary>
	/// 変更はあきらめる
	/// </summary>
	void GiveUpChangeLane()
	{
		// While a change is in progress, cars on the new lane near the front tire are checked: one
		// ahead by index, or at the same target and closer to it, sends the car back to prevLane.
		if (!isChangingLane)
		{
			return;
		}

		// 前後方に車がいるなら、変更を中止する
		bool isDanger = false;
		Collider[] hitList = Physics.OverlapSphere(controller.TireCenterFront, LC_SearchRadius);
		for (int i = 0; i < hitList.Length; i++)
		{
			Rigidbody rbody = hitList[i].attachedRigidbody;
			if (!rbody || rbody == this) continue;

			LANRIVEL_CarAI car = rbody.GetComponent<LANRIVEL_CarAI>();
			if (car == null) continue;

			if (car.path != path) continue;

			if (car.CurrentDestIndex > CurrentDestIndex)
			{
				isDanger = true;
				break;
			}
			else if (car.CurrentDestIndex == CurrentDestIndex)
			{
				float dist1 = (car.controller.TireCenterFront - path.Base.waypoints.GetWorldPos(CurrentDestIndex, path.transform)).magnitude;
				float dist2 = (controller.TireCenterFront - path.Base.waypoints.GetWorldPos(CurrentDestIndex, path.transform)).magnitude;
				if (dist1 < dist2)
				{
					isDanger = true;
					break;
				}
			}
			else
			{
				// A car behind by index on the new lane ends the check immediately and the lane
				// change is kept.
				return;
			}
		}
		if (!isDanger)
		{
			return;
		}

		// 車がいるなら、レーンを元に戻す
		LC_TimeCount = 0;
		int orgIndex = -1;
		float orgDist = float.MaxValue;
		for (int i = 0; i < path.Base.waypoints.Length; i++)
		{

			float dist = (controller.TireCenterFront - path.Base.waypoints.GetWorldPos(i, path.transform)).magnitude;
			if (orgDist > dist)
			{
				orgDist = dist;
				orgIndex = i;
			}

			float ang = Vector3.Angle(transform.forward, (path.Base.waypoints.GetWorldPos(i, path.transform) - controller.TireCenterFront).normalized);
			if (ang > 20)
			{
				continue;
			}

		}
		path = prevLane;
		CurrentDestIndex = orgIndex;
		// This overwrites the code TryChangeLane stored earlier this frame, so the label shows
		// GIVE_UP.
		LC_reason = LC_CancelCode.GIVE_UP;
	}


	// Colliderを引数にしてライン描画を行う
	void DrawSpeedLine(Collider[] hitList)
	{
		// For each distinct car among the given colliders, a gizmo line is drawn from its front
		// tire along GetRelativeSpeedTest; Gizmos calls take effect only during gizmo drawing.
		controller = GetComponent<LANRIVEL_CarController>();
		List<Transform> otherList = new List<Transform>();
		for (int i = 0; i < hitList.Length; i++)
		{
			Rigidbody rbody = hitList[i].attachedRigidbody;
			if (rbody == null || rbody == GetComponent<Rigidbody>())
			{
				continue;
			}
			LANRIVEL_CarAI ai = rbody.GetComponent<LANRIVEL_CarAI>();
			if (ai == null)
			{
				continue;
			}
			// Several colliders of one car collapse into a single entry.
			if (!otherList.Contains(ai.transform))
			{
				otherList.Add(ai.transform);
			}
		}

		for (int i = 0; i < otherList.Count; i++)
		{
			LANRIVEL_CarAI ai = otherList[i].GetComponent<LANRIVEL_CarAI>();
			LANRIVEL_CarController controller = ai.GetComponent<LANRIVEL_CarController>();
			Vector3 relativSpd = GetRelativeSpeedTest(ai);
			Gizmos.DrawLine(controller.TireCenterFront, controller.TireCenterFront + relativSpd);
		}
	}

	/// <summary>
	/// 他車と自分の相対速度を求める
	/// </summary>
	/// <returns>The relative speed.</returns>
	/// <param name="otherAI">Other ai.</param>
	float GetRelativeSpeed(LANRIVEL_CarAI otherAI)
	{
		// The other car's speed is projected onto our heading as speed × cos(angle between the
		// forwards). A null car (a signal) or a result below maxSpeed / 3 gives 0: 9 m/s at 60
		// degrees gives 4.5, which is kept against a threshold of 3.33 when maxSpeed is 10, while
		// oncoming cars give negative values and become 0.
		if (otherAI == null)
		{
			return 0;
		}

		float deltaAng_OVA = Vector3.Angle(this.transform.forward, otherAI.transform.forward);

		float otherSpeed = otherAI.GetComponent<Rigidbody>().velocity.magnitude * (float)Math.Cos(deltaAng_OVA * Math.PI / 180);
		if (otherSpeed < maxSpeed / 3)
		{
			return 0;
		}
		return otherSpeed;
	}

	/// <summary>
	/// 他車と自分の相対速度を求める
	/// </summary>
	/// <returns>The relative speed.</returns>
	/// <param name="otherAI">Other ai.</param>
	Vector3 GetRelativeSpeedTest(LANRIVEL_CarAI otherAI)
	{

		Vector3 selfSpd = transform.forward;

		float deltaAng_OVA = Vector3.Angle(this.transform.forward, otherAI.transform.forward);

		// The result is our forward direction scaled by maxSpeed × cos(angle between the two cars'
		// forwards).
		Vector3 otherSpd = selfSpd * maxSpeed * (float)Math.Cos(deltaAng_OVA * Math.PI / 180);
		return otherSpd;
	}

	void DetectSignal(ref bool hit, ref float hitDistance, ref LANRIVEL_CarAI target)
	{
		// Each cached signal within 90 degrees ahead and within detectSignalDistance is raycast
		// along our heading turned by the steering angle. The nearest red signal, or a yellow one
		// more than 0.4 s away, is written into the ref arguments.
		int signalCnt = signals.Count;
		for (int i = 0; i < signalCnt; i++)
		{
			LANRIVEL_TrafficLightWall sig = signals[i];

			// 車が正面にある信号のみ
			float dist = (controller.TireCenterFront - sig.transform.position).sqrMagnitude;
			float ang = Vector3.Angle(transform.forward, sig.transform.position - controller.TireCenterFront);
			// The value is a squared distance, compared with the squared signal range.
			if (ang > 90 || dist > detectSignalDistance * detectSignalDistance)
			{
				continue;
			}
			// 信号までの距離
			Vector3 rayPos = controller.TireCenterFront;
			RaycastHit hit2;
			Vector3 rayDir = transform.forward;
			Quaternion rot = Quaternion.AngleAxis(controller.SteeringAngle, Vector3.up);
			rayDir = rot * rayDir;

			if (sig.GetComponent<Collider>().Raycast(new Ray(rayPos, rayDir), out hit2, detectSignalDistance))
			{

				// 信号が赤なら停止させる
				if (sig.CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.RED)
				{
					hit = true;
					if (hitDistance > hit2.distance)
					{
						hitDistance = hit2.distance;
						target = null;
					}
				} // 信号が黄色で停止線まで余裕があるなら停止させる
				else if (sig.CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.YELLOW)
				{
					// For example, 6 m at 10 m/s is 0.6 s, so the car stops; 3 m is 0.3 s, so it
					// drives through.
					float tim = hit2.distance / controller.Speed;
					if (tim > 0.4f)
					{
						hit = true;
						if (hitDistance > hit2.distance)
						{
							hitDistance = hit2.distance;
							target = null;
						}
					}
				}
			}
		}
		return;
	}

	float DetectSignalOnLane()
	{
		
		// The first entry beyond mileage is treated as the next signal, which assumes WallDistList
		// is in ascending order along the path.
		int index = path.WallDistList.FindIndex(f => f > mileage);
		if (index != -1)
		{
			LANRIVEL_TrafficLightWall sig = path.WallList[index];
			float dist = path.WallDistList[index] - mileage;
			
			// 赤
			if (sig.CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.RED)
			{
				if (dist < detectSignalDistance)
				{
					return dist;
				}
			}
			else if (sig.CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.YELLOW)
			{
				if (dist < detectSignalDistance)
				{
					// The time includes the car's length plus 1 m: 8 m to the wall, a 4 m car and
					// 10 m/s give 1.3 s, so the car stops.
					float tim = (dist + ColliderSize.z + 1) / controller.Speed;
					if (tim > 0.4f)
					{
						return dist;
					}
				}
			}
		}
		
		return float.MaxValue;
	}
	
	bool DetectCarAI(out float hitDistance, out LANRIVEL_CarAI target)
	{
		hitDistance = float.MaxValue;
		target = null;
		// 前方の検知帯と、他車のコライダー範囲（自車ボディのMeshCollider基準のx,z）が交わる最も近い車
		Region strip = new Region(this);
		// At least one MeshCollider is needed among the children; the first one's transform
		// defines the local frame.
		Transform frame = GetComponentsInChildren<MeshCollider>()[0].transform;
		for (int i = 0; i < aiList.Count; i++)
		{
			LANRIVEL_CarAI other = aiList[i];
			if (!other.isActiveAndEnabled || !other.IsEnabled)
			{
				continue;
			}
			Region area = null;
			for (int j = 0; j < other.colliders.Length; j++)
			{
				if (other.colliders[j] is WheelCollider)
				{
					continue;
				}
				Bounds b = other.colliders[j].bounds;
				for (int k = 0; k < 4; k++)
				{
					// k selects the corners (min x, min z), (min x, max z), (max x, min z) and
					// (max x, max z), with height taken at the bounds center.
					Vector3 p = frame.InverseTransformPoint(new Vector3(k < 2 ? b.min.x : b.max.x, b.center.y, k % 2 == 0 ? b.min.z : b.max.z));
					if (area == null)
					{
						// The first corner seeds the region so Extend has a starting box to grow.
						area = new Region(new Vector2(p.x, p.z), new Vector2(p.x, p.z));
					}
					area.Extend(p.x, p.z);
				}
			}
			// 手前の端までの距離（自車の前面から）
			if (area != null && strip.isIntersect(area) && area.RightBottom.y - strip.RightBottom.y < hitDistance)
			{
				hitDistance = area.RightBottom.y - strip.RightBottom.y;
				target = other;
			}
		}
		return target != null;
	}

	Vector3 GetDestPos(float distance)
	{
		// 　最初のresetなどで、pathは存在するが、path.WayPointByCarAI等の呼出でエラーが出ることもあるぞ
		Vector3 ret = controller.TireCenterFront;
		if (path == null)
		{
			return ret;
		}

		// 距離設定
		if (distance < 5)
		{
			distance = 5;
		}
		float dist = distance;
		int idx = CurrentDestIndex;
		if (isEditMode)
		{
			idx = startIndex;
		}

		// 距離を詰めていく
		while (dist > 0)
		{
			// Waypoint地点を得る
			Vector3 pos;
			if (idx > path.Base.waypoints.Length - 1)
			{
				if (idx > path.Base.waypoints.Length)
				{
					break;
				}
				// One index past the end, the last waypoint is pushed 1000 m along the final
				// segment's direction so the look-ahead does not stop at the path end; further
				// indices stop the walk.
				pos = path.Base.waypoints.GetWorldPos(idx - 1, path.transform) + (path.Base.waypoints.GetWorldPos(idx - 1, path.transform) - path.Base.waypoints.GetWorldPos(idx - 2, path.transform)).normalized * 1000;
			}
			else
			{
				pos = path.Base.waypoints.GetWorldPos(idx, path.transform);
			}

			// 距離を詰めていく
			float d = (pos - ret).magnitude;
			if (d < dist)
			{ // 次のWaypointまでの距離の方が短いとき 
				dist -= d;
				ret = pos;
				idx += 1;
			}
			else
			{ // Waypointまでの距離の方が長いとき　差分の距離だけ詰める
				ret += (pos - ret).normalized * dist;
				dist = -1;
			}
		}

		return ret;
	}
}
