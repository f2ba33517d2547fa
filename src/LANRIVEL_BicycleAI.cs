/*
 * Moves the object along a path's waypoints at a fixed speed and keeps its single animation clip
 * looping. When onGround is set, each waypoint is snapped down onto the first collider below it,
 * and the object turns toward the waypoint it is heading for. Start places it with SetPosition,
 * which also picks the first destination. Update then walks from waypoint to waypoint and applies
 * LoopMode at the last one. StartAnim and StopAnim switch the per-frame movement on and off
 * through isMove.
 */
using System;
using UnityEngine;

	[RequireComponent (typeof (Animation))]
	[AddComponentMenu ("Scripts (LANRIVEL)/AI/Bicycle AI")]
	public class LANRIVEL_BicycleAI : MonoBehaviour
	{
		public LANRIVEL_PathBase path;			// 対象のパス情報
		public int startIndex = 0;	// 開始位置（パス）
		
		/// <summary>
		/// Index into path.waypoints of the point being approached; it is set by SetPosition and
		/// advanced in Update.
		/// </summary>
		int currentDestIndex;				// 次の目的地
		
		// 接地しているか
		public bool onGround = true;
		
		// 移動距離／秒
		public float moveSpeed = 5f;
		
		// アニメーションスピード
		public float animationSpeed = 1f;
		/// <summary>
		/// The last speed written to the clip's state, so Update only rewrites it when
		/// animationSpeed changes.
		/// </summary>
		float tempAnimationSpeed;

		// 方向転換の滑らかさ
		public bool rotateSmooth = true;
		public float rotateSpeed = 4f;

		// ループの設定
		public LoopModeCode LoopMode = LoopModeCode.RESET_POSITION;

		// 移動するかどうか 
		bool isMove = true;

		public enum LoopModeCode {
			NO_LOOP = 0,		// ループしない
			RESET_POSITION = 1,		// 原点から再開する
			LOOP = 2,		// 移動点をループする
		}

	    /// <summary>
	    /// 初期化前に一回だけ呼び出される
	    /// </summary>
	    void Awake()
	    {
			if (GetComponent<Animation>() == null)
			{
				throw new System.Exception("アニメーションを取得できませんでした。");
			}
			
			// アニメーションクリップがついているか
			if (GetComponent<Animation>().GetClipCount() == 0)
			{
				throw new System.Exception("アニメーションにクリップが含まれていません。");
			}
	    }
		
		// Use this for initialization
		void Start ()
		{
			// ループモードで再生スタート
			GetComponent<Animation>().wrapMode = WrapMode.Loop;
			GetComponent<Animation>().Play();
			GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed = animationSpeed;
			tempAnimationSpeed = animationSpeed;

			// 開始位置を設定
			SetPosition(startIndex);
		}
		
		// Update is called once per frame
		void Update () {
			
			// 移動しないなら抜ける
			if (!isMove) { return; }

			// スピードが変更されていたら剃り込む
			if(tempAnimationSpeed != animationSpeed)
			{
				GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed = animationSpeed;
				tempAnimationSpeed = animationSpeed;
			}

			// 次の目的地

			Vector3 nextPos = ConvertPosition(path.transform.TransformPoint(path.waypoints[currentDestIndex].localPosition));


			// 距離を詰める
			float length = (nextPos - transform.position).magnitude;

			float step = moveSpeed * Time.deltaTime;
	
			// If the remaining distance is more than this frame's step, the object moves by the
			// step; otherwise it snaps onto the point and advances, so it never overshoots.
			// Example: moveSpeed 5 and deltaTime 0.02 give a 0.1-unit step.
			if(length > step)
			{
				// 次のポジションに向けて移動する
				transform.position = Vector3.MoveTowards(
									transform.position,
									nextPos,
									step);
			}else{
				// ポジションをセット
				transform.position = nextPos;

				// 次の目的地を加算
				if(currentDestIndex>=path.waypoints.Length-1)
				{
					// RESET_POSITION teleports the object back to waypoint 0 and heads it to
					// waypoint 1.
					if(LoopMode == LoopModeCode.RESET_POSITION)
					{
						SetPosition(0);
						currentDestIndex = 1;
					}else if(LoopMode == LoopModeCode.LOOP)
					{
						// LOOP heads from the last waypoint back to waypoint 0 by driving along
						// the closing segment, with no teleport.
						currentDestIndex = 0;
					}else if(LoopMode == LoopModeCode.NO_LOOP)
					{
						// NO_LOOP returns before SetAngle, so the object stays on the last
						// waypoint and repeats this snap on every later frame.
						return;
					}
				}else{
					currentDestIndex++;
				}
			}
			
			SetAngle();
		}

		// ギズモ作成
		void OnDrawGizmosSelected () {
			if (path && path.waypoints.Length >= 2) {
				for (int i=0;i<path.waypoints.Length;i++) {

					Gizmos.DrawCube(path.transform.TransformPoint(path.waypoints[i].localPosition), new Vector3 (0.5f, 0.5f, 0.5f));
				}
				for (int i=0;i<path.waypoints.Length-1;i++) {

					Gizmos.DrawLine(
						path.transform.TransformPoint(path.waypoints[i].localPosition),
						path.transform.TransformPoint(path.waypoints[i+1].localPosition)
					);
				}



				if (startIndex >= 0 && startIndex < path.waypoints.Length) {
					Gizmos.color = Color.red;
					Gizmos.DrawSphere(path.transform.TransformPoint(path.waypoints[startIndex].localPosition), 0.5f);
				}
			}
		}
		
		// ポジションのセット
		public void SetPosition(int idx)
		{
	        if (!path || path.waypoints.Length == 0)
			{
	            throw new Exception("パスが設定されていないか、パスのポイントが存在しません。");
			}
			
			// 指定された位置をポジションにセット
			if (idx < 0 || idx > path.waypoints.Length - 1)
			{
				throw new Exception("位置を設定できません。インデックス：" + idx + "　長さ：" + path.waypoints.Length);
			}

			// Starting on the final waypoint is turned into starting on the first. Example: with 5
			// waypoints, index 4 places the object at 0 and sets the destination to 1.
			if(idx == path.waypoints.Length - 1)
			{
				idx = 0;
			}
			
			transform.position = ConvertPosition(path.transform.TransformPoint(path.waypoints[idx].localPosition));

			// 次の目的地を設定
			if (idx < path.waypoints.Length - 1)
			{
				currentDestIndex = idx + 1;
			}else{
				
				currentDestIndex = 0;
			}
		}
		
		// 対象ポイントの位置をコンバートする
		Vector3 ConvertPosition(Vector3 pos)
		{
			RaycastHit hit;
			// Casts straight down from 1 unit above the point and returns the first hit. With no
			// hit, or with onGround off, the point comes back unchanged.
			if (onGround
				&& Physics.Raycast(new Ray(pos + new Vector3 (0.0f, 1.0f, 0.0f), new Vector3 (0.0f, -1.0f, 0.0f)), out hit))
			{
				return hit.point;
			}
			return pos;
		}

		float GetYaw(Vector3 to)
		{
			Vector3 pd = new Vector3(to.x - transform.position.x, 0.0f, to.z - transform.position.z);
			float ret = Vector3.Angle(Vector3.forward, pd);
			// Vector3.Angle is unsigned, so a target to the left is mirrored to give a signed
			// heading. Example: a flat direction of (-1,0,0) gives 90, then 270, then -90.
			if (pd.x < 0)
			{
				ret = 360.0f - ret;
			}
			if (ret > 180)
			{
				ret -= 360;
			}
			if (ret< -180)
			{
				ret += 360;
			}

			// In smooth mode the result is the current flat heading turned toward the target by at
			// most rotateSpeed + Time.deltaTime degrees, and ret is used only when smoothing is
			// off.
			if(rotateSmooth)
			{
				Vector3 rotateV = transform.forward;
				rotateV.y = 0;
				Vector3 aimV = to - transform.position;
				aimV.y = 0;

				Quaternion sourceR = Quaternion.LookRotation(rotateV.normalized);
				Quaternion aimR = Quaternion.LookRotation(aimV.normalized);

				Quaternion newR = Quaternion.RotateTowards(sourceR, aimR,
				                                           rotateSpeed + Time.deltaTime);
				return newR.eulerAngles.y;
			}else{
				return ret;
			}
		}

		float GetPitch(Vector3 to)
		{
			Vector3 mePos = to;
			mePos.y = transform.position.y;
			
			Vector3 horizontal = mePos - transform.position;
			Vector3 pd = to - transform.position;
			// This is the angle between the flat vector and the full vector to the target. It is
			// negated when the target is higher, because a positive x Euler angle tilts the nose
			// down. Example: a target 1 up and 1 ahead gives -45.
			float ret = Vector3.Angle(horizontal, pd);
			if (pd.y - horizontal.y > 0)
			{
				ret *= -1;
			}

			return ret;
		}

		void SetAngle(float yaw, float pitch)
		{
			transform.eulerAngles = new Vector3(pitch, yaw, transform.eulerAngles.z);
		}
		
		//****************************************************
		// 対象を見る
		void SetAngle()
		{
			// Yaw aims at the raw waypoint while pitch aims at its ground-snapped position.
			float yaw = GetYaw(path.transform.TransformPoint(path.waypoints[currentDestIndex].localPosition));
			float pit = GetPitch(ConvertPosition(path.transform.TransformPoint(path.waypoints[currentDestIndex].localPosition)));

			SetAngle(yaw, pit);
		}
		
		//****************************************************
		// アニメーション軽量化用関数群
		void StartAnim(int idx)
		{
			SetPosition(idx);
			isMove = true;
		}
		
		void StopAnim()
		{
			isMove = false;
		}
	}
