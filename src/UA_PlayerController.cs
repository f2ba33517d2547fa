using UnityEngine;

/// <summary>
/// Start relies on the CharacterController, UA_PlayerInput and UA_PlayerCameraAnimation required
/// here, and SetMode passes the controller into each mode.
/// </summary>
[RequireComponent(typeof(UA_PlayerCameraAnimation))]
[RequireComponent(typeof(CharacterController),typeof(UA_PlayerInput))]
public class UA_PlayerController : MonoBehaviour {

	/// <summary>
	/// 開始時の視空モード
	/// </summary>
	public UA_PLAYERCONTROLMODE 初期操作モード = UA_PLAYERCONTROLMODE.FLY;

	/// <summary>
	/// 開始時の設置場所
	/// </summary>
	public Transform 初期視点;

	/// <summary>
	/// 歩行時にあたり判定する対象を選択
	/// </summary>
	public LayerMask 歩行時コリジョンレイヤー;

	/// <summary>
	/// 飛行時にあたり判定する対象を選択
	/// </summary>
	public LayerMask 飛行時コリジョンレイヤー;

	/// <summary>
	/// カメラの親となったオブジェクト
	/// </summary>
	private Transform m_Attach;

	/// <summary>
	/// プレイヤーの視点を表すCameraを入れて下さい。
	/// </summary>
	public Transform HeadTransform;

	/// <summary>
	/// プレイヤーのCharacterController
	/// </summary>
	private CharacterController m_cc;

	/// <summary>
	/// 現在のモード
	/// </summary>
	private UA_PLAYERCONTROLMODE m_CurrentMode;

	/// <summary>
	/// 動作を制御する基底クラス
	/// </summary>
	private UA_PlayerControlModeBase m_Controller;

	/// <summary>
	/// キー入力情報処理クラス
	/// </summary>
	private UA_PlayerInput m_PlayerInput;

	/// <summary>
	/// プレイヤーアニメーション
	/// </summary>
	private UA_PlayerCameraAnimation m_PlayerCameraAnim;

	/// <summary>
	/// 歩行速度
	/// </summary>
	[Range(0.1f,1000.0f)]
	public float 歩行速度 = 10.0f;

	/// <summary>
	/// 飛行速度
	/// </summary>
	[Range(0.1f,1000.0f)]
	public float 飛行速度 = 10.0f;

	/// <summary>
	/// 回転速度
	/// </summary>
	[Range(0.1f,1000.0f)]
	public float 回転速度 = 10.0f;

	/// <summary>
	/// 加速度
	/// </summary>
	[Range(10.0f,100.0f)]
	public float 加速 = 25.0f;
	
	/// <summary>
	/// 減衰度
	/// </summary>
	[Range(10.0f,100.0f)]
	public float 減衰 = 10.0f;

	/// <summary>
	/// 視線の高さ
	/// </summary>
	[Range(0.0f,1000.0f)]
	public float アイレベル = 1.5f;

	/// <summary>
	/// 起動時の実行
	/// </summary>
	void Awake()
	{
		// プレイヤー情報登録
		UA_GlobalPlayerInfo.Instance.m_pc = this;
		// Set in Awake so that other scripts reading the head transform in their Start already see
		// it.
		UA_GlobalPlayerInfo.Instance.m_HeadTransform = HeadTransform;
	}

	// Use this for initialization
	void Start () {

		// These must be fetched before SetMode, which passes m_cc into the mode constructors.
		m_cc = GetComponent<CharacterController>();
		m_PlayerInput = GetComponent<UA_PlayerInput>();
		m_PlayerCameraAnim = GetComponent<UA_PlayerCameraAnimation>();

		// 注視点の設定がない場合のメッセージ表示
		if (HeadTransform == null)
		{
			Debug.LogError("HeadTransformを設定して下さい");
		}

		// モードの初期化
		SetMode(初期操作モード);

		// 設置場所がある場合は移動
		if (初期視点 != null)
		{
			// Runs after SetMode so the start point uses the eye-level offset from the controller
			// height.
			SetCameraPosition(初期視点);
		}
	}

	/// <summary>
	/// 操作モードを切り替える
	/// </summary>
	/// <param name="mode"></param>
	public void SetMode(UA_PLAYERCONTROLMODE mode)
	{
		// モードが切り替わった際の初期設定変更
		m_CurrentMode = mode;
		// An unknown mode leaves the previous controller in place; ORBIT and GOD pass an empty
		// mask, which ignores collisions with every layer.
		switch(m_CurrentMode)
		{
		case UA_PLAYERCONTROLMODE.FLY :
			m_Controller = new UA_FlyMode(m_cc,HeadTransform,new UA_AxisMap());
			SwitchCollision(飛行時コリジョンレイヤー);
			break;
		case UA_PLAYERCONTROLMODE.WALK :
			m_Controller = new UA_WalkMode(m_cc,HeadTransform,new UA_AxisMap());
			SwitchCollision(歩行時コリジョンレイヤー);
			break;
		case UA_PLAYERCONTROLMODE.ORBIT :
			m_Controller = new UA_OrbitMode(m_cc,HeadTransform,new UA_AxisMap());
			SwitchCollision(0);
			break;
		case UA_PLAYERCONTROLMODE.GOD :
			m_Controller = new UA_GodMode(m_cc,HeadTransform,new UA_AxisMap());
			SwitchCollision(0);
			break;
		}
	}

	/// <summary>
	/// 歩行モードを設定する。
	/// </summary>
	public void SetWalkMode()
	{
		SetMode(UA_PLAYERCONTROLMODE.WALK);
	}

	/// <summary>
	/// 飛行モードを設定する。
	/// </summary>
	public void SetFlyMode()
	{
		SetMode(UA_PLAYERCONTROLMODE.FLY);
	}

	/// <summary>
	/// 軌道モードを設定する。
	/// </summary>
	public void SetOrbitMode()
	{
		SetMode(UA_PLAYERCONTROLMODE.ORBIT);
	}
	
	/// <summary>
	/// プレイヤーの定位置を設けるCubeを引数に
	/// プレイヤーの位置を変更する
	/// </summary>
	/// <param name="pos"></param>
	public void SetCameraPosition(Transform pos)
	{
		// The body sits below the target by the eye-level offset so the head ends up at the target
		// point; body gets only the yaw, the head gets the full rotation.
		transform.position = pos.position - (new Vector3(0, GetEyeLevelOffset(), 0));
		transform.localRotation = Quaternion.Euler(0, pos.rotation.eulerAngles.y, 0);
		HeadTransform.rotation = pos.rotation;
	}

	/// <summary>
	/// 座標と回転を引数に
	/// プレイヤーの位置を変更する
	/// </summary> 
	/// <param name="pos"></param>
	/// <param name="rot"></param>
	public void SetCameraPosition(Vector3 pos, Quaternion rot)
	{
		transform.position = pos - (new Vector3(0, GetEyeLevelOffset(), 0));
		transform.localRotation = Quaternion.Euler(0, rot.eulerAngles.y, 0);
		HeadTransform.rotation = rot;
	}

	/// <summary>
	/// プレイヤーの定位置を設けるCubeを引数に
	/// プレイヤーの位置を変更する
	/// </summary>
	/// <param name="pos"></param>
	public void SetCameraPositionDrive(Transform pos)
	{
		// Unlike SetCameraPosition, the head rotation is left unchanged here.
		transform.position = pos.position - (new Vector3(0, GetEyeLevelOffset(), 0));
		transform.localRotation = Quaternion.Euler(0, pos.rotation.eulerAngles.y, 0);
	}
	
	/// <summary>
	/// 視線の高さを基準にプレイヤーのローカル座標をリセットする
	/// </summary>
	public void ResetLocalPosition()
	{
		transform.localPosition = -new Vector3(0.0f,GetEyeLevelOffset(),0.0f);
	}

	// Update is called once per frame
	void Update () {
		
		// 減衰速度は加速度よりも速くはならない。
		減衰 = Mathf.Min(減衰, 加速-1);
		
		// 視点の位置を更新
		SetHeadPosition();
	}

	/// <summary>
	/// カメラのモードの処理
	/// </summary>
	void LateUpdate()
	{
		// OnFrame with no arguments runs once per frame before the per-axis calls.
		m_Controller.OnFrame();
		
		// 入力情報を制御クラスに忘れず教えてあげるっ！
		foreach ( UA_AxisInfo info in m_PlayerInput.m_AxisInfo)
		{
			if(info.m_EnableAxis)
				m_Controller.OnFrame(info.m_Axis,info.m_AxisValue);
		}
		
		// プレイヤー内臓カメラ演出
		m_PlayerCameraAnim.OnFrame();
	}
	
	/// <summary>
	/// 衝突したオブジェクトに乗った場合の処理
	/// </summary>
	/// <param name="hit"></param>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// 落下判定と上面に衝突しているだけなら、プラットフォーム化する
		if( hit.moveDirection.y < -0.9 )
		{
			// Only surfaces facing mostly upward (normal.y above 0.5, slope under about 60
			// degrees) hit while falling become the platform.
			if( hit.normal.y > 0.5 )
			{
				m_Controller.SetPlatform(hit.collider.transform);
			}
		}
	}

	/// <summary>
	/// 視線の高さのオフセットを取得します
	/// </summary>
	private float GetEyeLevelOffset()
	{
		// Example: eye level 1.5 with controller height 2 gives 1.5 - (1 + 0.08) = 0.42 above the
		// body centre.
		return アイレベル - ((m_cc.height / 2.0f) + 0.08f);
	}

	/// <summary>
	/// 視線の高さを変更します
	/// </summary>
	private void SetHeadPosition()
	{
		HeadTransform.localPosition = new Vector3(0.0f, GetEyeLevelOffset(), 0.0f);
	}

	/// <summary>
	/// レイヤーマスクに応じて衝突判定を切り替える
	/// </summary>
	private void SwitchCollision(LayerMask mask)
	{
		// Walks all 32 Unity layers; a set mask bit enables collision between this object's layer
		// and that layer, a clear bit disables it.
		uint bit = 0x1;

		for ( int index = 0; index < 32; ++index)
		{
			// マスクビットが命中している場合
			bool bitOn = (mask & bit) > 0;
			// This changes the global collision matrix, so every object on the same layer as the
			// player is affected too.
			Physics.IgnoreLayerCollision(this.gameObject.layer, index, !bitOn);
			
			// 移動
			bit = bit << 1;
		}
	}
}
