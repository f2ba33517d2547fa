/*
 * Turns a waypoint path into a driving lane. Awake measures each segment, stores cumulative
 * distance on every waypoint, and raycasts along the segments to find traffic light walls and
 * their distance along the path. FixedUpdate respawns cars queued in WaitCarList at waypoint 0
 * once the reset delay has passed and no enabled car on this path is near the start.
 * GetDistanceToSignal lets a car find the nearest wall ahead whose light should make it stop, and
 * the debug label reports the spawn state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LANRIVEL_PathBase))]
[AddComponentMenu("Scripts (LANRIVEL)/AI/Car Path")]
public class LANRIVEL_CarPath : MonoBehaviour
{
	public bool DrawGuiText = false;
	public LANRIVEL_CarPath[] nextLane;
	public LANRIVEL_CarPath[] continueLane;
	public LANRIVEL_CarPath resetLane;
	public List<LANRIVEL_CarAI> WaitCarList
	{
		get
		{
			return this.waitCarList;
		}
	}
	public List<float> LengthList
	{
		get
		{
			return this.lengthList;
		}
	}
	public List<float> WallDistList
	{
		get
		{
			return this.wallDistList;
		}
	}
	public List<LANRIVEL_TrafficLightWall> WallList
	{
		get
		{
			return this.wallList;
		}
	}
	public LANRIVEL_PathBase Base
	{
		get
		{
			if( this.path == null )
			{
				this.path = this.GetComponent<LANRIVEL_PathBase>();
			}
			return this.path;
		}
	}
	public bool isEnabled = true;
	public bool randomSpawn = true;
	public float resetWaitTime = 4f;
	public float carExistCheckTime = 1f;
	public float checkCarExistDistance = 8f;
	/// <summary>
	/// Cars waiting to be put back at the start of this path; FixedUpdate removes one per spawn.
	/// </summary>
	private List<LANRIVEL_CarAI> waitCarList = new List<LANRIVEL_CarAI>();
	/// <summary>
	/// Snapshot of the car AIs found in Awake; cars created later are not part of the spawn-area
	/// check.
	/// </summary>
	private List<LANRIVEL_CarAI> aiList = new List<LANRIVEL_CarAI>();
	private List<LANRIVEL_TrafficLightWall> wallList = new List<LANRIVEL_TrafficLightWall>();
	/// <summary>
	/// Parallel to wallList and wallDistList: entry k of each describes the same wall, giving its
	/// world hit point and its distance from waypoint 0 along the path.
	/// </summary>
	private List<Vector3> wallPosList = new List<Vector3>();
	private List<float> wallDistList = new List<float>();
	private List<float> lengthList = new List<float>();
	private LANRIVEL_PathBase path;
	private float resetWaitTimeTemp;
	private float carExistCheckTimeTemp;
	private bool isCarExists;
	private float checkCarExistDistanceSqr;
	private Vector3 origin;

	void Awake()
	{
		this.path = this.GetComponent<LANRIVEL_PathBase>();
		//---
		this.checkCarExistDistanceSqr = Mathf.Pow( this.checkCarExistDistance, 2f );
		//---
		this.origin = this.path.waypoints.GetWorldPos( 0, this.transform );
		//---
		var temp_ais = FindObjectsOfType( typeof( LANRIVEL_CarAI ) );
		for( var i = 0; i < temp_ais.Length; ++i )
		{
			this.aiList.Add( (LANRIVEL_CarAI)temp_ais[i] );
		}
		//---信号の妨害壁のリストを作成
		for( var i = 0; i < this.path.waypoints.Length - 1; ++i )
		{
			//---始点と終点
			var start = this.path.waypoints.GetWorldPos( i, this.transform );
			// Segment ends are flattened to y = 0, so segment lengths are horizontal and every ray
			// runs at y = 1 whatever the waypoint heights.
			start.y = 0f;
			var end = this.path.waypoints.GetWorldPos( i + 1, this.transform );
			end.y = 0f;
			//---始点と終点の距離
			var distance = ( start - end ).magnitude;
			//---レイキャストの始点（ポイントの少し上）
			var ray_start = start + Vector3.up;
			//---レイキャストの方向（終点 - 始点）
			var direction = end - start;
			direction.y = 0f;
			//---レイキャスト
			var hits = Physics.RaycastAll( new Ray( ray_start, direction ), distance );
			//---トラフィックライトを探す
			for( var j = 0; j < hits.Length; ++j )
			{
				//---トラフィックライトを取得
				var wall = hits[j].collider.transform.GetComponent<LANRIVEL_TrafficLightWall>();
				//---トラフィックライトが存在しない
				if( wall == null )
				{
					continue;
				}
				//---すでに追加済み
				if( this.wallList.Contains( wall ) )
				{
					continue;
				}
				//---信号と当たった座標を保存
				this.wallList.Add( wall );
				this.wallPosList.Add( hits[j].point );
				//---信号の工程距離
				this.wallDistList.Add( this.path.waypoints[i].Length + hits[j].distance );
			}
			//---ポイントiから、ポイントi+1までの距離　= ポイントi+1までの工程距離
			this.path.waypoints[i + 1].Length = this.path.waypoints[i].Length + distance;
			//---
			this.lengthList.Add( distance );
		}
		//---最後は始点まで戻るので、その計算
		{
			var start = this.path.waypoints.GetWorldPos( 0, this.transform );
			var end = this.path.waypoints.GetWorldPos( this.path.waypoints.Length - 1, this.transform );
			var distance = ( start - end ).magnitude;
			this.lengthList.Add( distance );
		}
	}

	void FixedUpdate()
	{
		//---無効なら無視
		if( !this.gameObject.activeInHierarchy || !this.isEnabled )
		{
			// While the path is inactive or disabled, the reset delay restarts, so it must run in
			// full after re-enabling.
			this.resetWaitTimeTemp = 0;
			return;
		}
		//---時間を進める
		this.resetWaitTimeTemp += Time.fixedDeltaTime;
		// The check timer keeps running while the queue is empty, so the first check after a car
		// is queued can happen as soon as the reset delay is met.
		this.carExistCheckTimeTemp += Time.fixedDeltaTime;
		//---出現待ちの車がいない
		if( this.waitCarList.Count == 0 )
		{
			return;
		}
		//---出現可能な時間になってない
		if( this.resetWaitTimeTemp < this.resetWaitTime )
		{
			return;
		}
		//---次車が出現できる時間的余裕が無い
		if( this.carExistCheckTimeTemp < this.carExistCheckTime )
		{
			return;
		}
		//---車が近辺に存在しているか
		this.isCarExists = this.CheckExists();
		this.carExistCheckTimeTemp = 0;
		//---存在しているので再度待つ
		if( this.isCarExists )
		{
			// A car near the start restarts the full reset delay, not only the check interval.
			this.resetWaitTimeTemp = 0;
		}
		//---車を再出現
		else
		{
			//---ランダム出現
			var index = 0;
			if( this.randomSpawn )
			{
				// Range with int bounds excludes the maximum, so every queued index can be drawn;
				// without randomSpawn the first entry goes first.
				index = UnityEngine.Random.Range( 0, this.waitCarList.Count );
			}
			//---車を再出現する
			var ai = this.waitCarList[index];
			// The car is placed at waypoint 0 and then taken out of the queue, and both timers
			// restart.
			ai.ResetPosition( 0 );
			this.waitCarList.RemoveAt( index );
			this.resetWaitTimeTemp = 0;
			this.carExistCheckTimeTemp = 0;
		}
	}

	/// <summary>
	/// パスの状態を描画
	/// </summary>
	void OnGUI()
	{
		//---非表示なら無効
		if( !this.DrawGuiText )
		{
			return;
		}
		//---ウェイポイントが登録されていない
		if( this.path.waypoints == null || this.path.waypoints.Length == 0 )
		{
			return;
		}
		//---カメラの後方にあるので表示しない
		var target_pos = this.path.waypoints.GetWorldPos( 0, this.transform ) + Vector3.up;
		var viewport_pos = Camera.main.WorldToViewportPoint( target_pos );
		if( viewport_pos.z < 0 )
		{
			return;
		}
		//---領域内に存在しているか
		if( viewport_pos.x < 0 || viewport_pos.x > 1 || viewport_pos.y < 0 || viewport_pos.y > 1 )
		{
			return;
		}

		//---スクリーン上での座標を求める
		var target_screen_pos = Camera.main.WorldToScreenPoint( target_pos );
		var gui_pos_x = target_screen_pos.x;
		var gui_pos_y = Screen.height - target_screen_pos.y;

		//---描画する文字列を求める
		var text = "車が存在：" + this.isCarExists;
		text += "\n出現待ち：" + this.waitCarList.Count;
		text += "\n待ち時間：" + this.resetWaitTimeTemp.ToString( "F2" );

		GUI.color = Color.green;
		GUI.Label( new Rect( gui_pos_x, gui_pos_y, 200, 150 ), text );
	}

	private bool CheckExists()
	{
		//---全ての車を対象にチェックする
		for( var i = 0; i < this.aiList.Count; ++i )
		{
			//---同じパスに存在する車か
			if( this.aiList[i].path.transform != this.transform )
			{
				continue;
			}
			//---有効な車か
			if( !this.aiList[i].IsEnabled )
			{
				continue;
			}
			//---指定距離内に車が存在するか
			if( ( this.origin - this.aiList[i].transform.position ).sqrMagnitude < this.checkCarExistDistanceSqr )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 信号までの距離
	/// </summary>
	public float GetDistanceToSignal( LANRIVEL_CarAI ai )
	{
		//---初期値
		var distance = float.PositiveInfinity;
		for( var i = 0; i < this.wallList.Count; ++i )
		{
			//---自動車の正面ベクトル
			var forward = this.transform.forward;
			var rotate = Quaternion.AngleAxis( ai.Controller.SteeringAngle, Vector3.up );
			forward = rotate * forward;
			//---車の前輪の中心と壁の距離
			var sig_distance = ( ai.Controller.TireCenterFront - this.wallPosList[i] ).magnitude;
			//---車の前方ベクトルと　車と壁を結んだベクトルの角度差
			var sig_angle = Vector3.Angle( forward, this.wallPosList[i] - ai.Controller.TireCenterFront );
			//---指定距離より車と信号が離れている
			if( sig_angle > 90 || sig_distance > ai.DetectSignalDistance )
			{
				continue;
			}
			//---最も近い信号が存在するか
			if( distance > sig_distance )
			{
				//---赤なら停止
				if( this.wallList[i].CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.RED )
				{
					if( distance > sig_distance )
					{
						distance = sig_distance;
					}
				}
				//---黄色なら停止を検討
				else if( this.wallList[i].CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.YELLOW )
				{
					// Yellow means stop only if reaching the wall takes over 0.4 s: 10 m at 20 m/s
					// is 0.5 s, so stop; 6 m at 20 m/s is 0.3 s, so carry on. At zero speed a
					// positive distance gives infinite time, so the car stops.
					var need_time = sig_distance / ai.Controller.Speed;
					if( need_time > 0.4f )
					{
						if( distance > sig_distance )
						{
							distance = sig_distance;
						}
					}
				}
			}
		}
		return distance;
	}

}
