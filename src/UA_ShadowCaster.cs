/*
 * Renders the scene as seen from the sun into a RenderTexture through a replacement shader and
 * publishes that texture and its view-projection matrix as shader globals, for the shadow cameras
 * that UA_TransparentShadow creates and whose TargetCamera, shader, ParamName and
 * TransparentShadow it sets every frame. Update decides whether to draw: on every UpdateFrame-th
 * frame, or at once when the sun's rotation has changed. When drawing, it (re)allocates the
 * texture, calls SetupCamera, renders by hand and publishes the results. SetupCamera takes the
 * target camera's view frustum out to the scaled shadow distance, turns this camera to look along
 * the sun, and fits an orthographic projection around those points with CalcBounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Generate distance shadowmap.
/// 
/// Used by the shadow cameras that UA_TransparentShadow creates.
/// 距離シャドウを生成をする
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UA_ShadowCaster : MonoBehaviour {
		
	//----------------------
	// シャドウカメラセッティング
	//----------------------
	
	[HideInInspector]
	public Camera TargetCamera; // 影を表示するカメラ
	/// <summary>
	/// Found in Start from the object carrying UA_SunLight; its forward vector sets this camera's
	/// direction.
	/// </summary>
	private Light SunLight; // 日中シーンの日光用の太陽 曇天シーンの日光用の雲の切れ目用：自動取得
	[HideInInspector]
	public Shader ShadowCast_RepaceShader; // shadow用置き換えシェーダー
	[HideInInspector]
	public RenderTexture RT; // shadow用の距離に影響するシャドウマップ情報：生成
	
	[HideInInspector]
	public bool TransparentShadow;
	
	/// <summary>
	/// RT is rebuilt whenever its width differs from this value, so changing it at run time takes
	/// effect on the next drawn frame.
	/// </summary>
	public int	Resolution	= 2048;	// shadow用のマップサイズ
	/// <summary>
	/// The map is drawn only when Time.frameCount is a multiple of this; with 30 that is frames 0,
	/// 30, 60 and so on.
	/// </summary>
	public int	UpdateFrame = 30; // shadow用テクスチャの更新フレームスキップ数。（見た目が悪いので、そんなに高くしない）
	/// <summary>
	/// Compared against the sun's current rotation each frame and then overwritten, so any turn
	/// forces a redraw on the next frame.
	/// </summary>
	private Quaternion OldSunRotation; //　前フレームの太陽回転情報 影の向きが腐るため、更新が必要。
	
	/// <summary>
	/// Prefix for the globals: the texture is published under ParamName and the matrix under
	/// ParamName + "Matrix".
	/// </summary>
	[HideInInspector]
	public string ParamName = " _TransparentShadow";
	
	/// <summary>
	/// Optional; when it is absent ShadowDistanceRate keeps its inspector value.
	/// </summary>
	private UA_ShadowParameterControl shadowparam = null;
	
	/// <summary>
	/// Multiplies QualitySettings.shadowDistance to give the depth of the far four frustum points
	/// used in SetupCamera.
	/// </summary>
	public float ShadowDistanceRate = 1.0f;
	
	
	//----------------------
	// セッティング用マネージメント部分
	//----------------------
	
	//
	// 初期化
	//
	
	/// <summary>
	/// Initializes the <see cref="UA_ShadowCaster"/> instance.
	/// </summary>
	void Start () 
	{
		SunLight = GameObject.FindObjectOfType<UA_SunLight>().GetComponent<Light>();
		shadowparam = this.GetComponent<UA_ShadowParameterControl>();
	}
	
	//
	// 更新
	//
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
	
		// Mathf.Lerp clamps t to 0..1, so the rate stays between the two limits; with the defaults
		// (heights 0..500, rates 3..10), a camera at y = 250 gives t = 0.5 and a rate of 6.5.
		if(shadowparam != null && TargetCamera != null)
		{
			ShadowDistanceRate 
				= Mathf.Lerp(shadowparam.minShadowDistanceRate,
							 shadowparam.maxShadowDistanceRate,
							 (TargetCamera.transform.position.y  - shadowparam.minHeight)/(shadowparam.maxHeight - shadowparam.minHeight)
							 );
		}
		
		// 時間が変わったので、影の更新が必要
		bool NeedUpdate = false;
		
		// Sums the Euler angle differences as a vector; anything over 0.1 degrees counts as a move
		// of the sun.
		if((SunLight.transform.rotation.eulerAngles - OldSunRotation.eulerAngles).magnitude > 0.1f)
		{
			NeedUpdate = true;
		}
		// 次フレームとの比較のため、回転を保存する
		OldSunRotation = SunLight.transform.rotation;
	
		// シャドウ描画：最適化のためのフレームスキップ
		// ただし、太陽光の位置情報が更新された場合には、スキップしないようにする
		if(Time.frameCount % UpdateFrame != 0 && !NeedUpdate)
		{
			// Skipped frames leave the previous texture and matrix in the shader globals.
			return;
		}
		
		// シャドウ部分用カメラはOnGUIによる割り込み描画にしてしまうと
		// OnGUIによる描画とシャドウ部分の描画が被ることによる影の乱れが発生する。
		// そのため、カメラはRenderのみで動作させるように設定しておく。
		camera.enabled = false;
		
		// 前提条件チェック
		if( TargetCamera == null || SunLight == null || ShadowCast_RepaceShader == null)
		{
			// The camera has already been disabled at this point, so an incomplete setup leaves it
			// off and draws nothing.
			return;
		}
		
		// 描画対象を影描画モードに変更する
		camera.SetReplacementShader(
			ShadowCast_RepaceShader,
			"RenderType");
		
		// SetupCameraした後に描画しないと、正常に描画が出来ないので
		// ここでRenderTextureの値を確保しておく
		if( RT == null || RT.width != Resolution )
		{
			// The old texture is released before a new one replaces it; the transparent variant
			// gets four half-float channels, the others one.
			if( RT != null ) DestroyImmediate( RT );
			if(TransparentShadow)
			{
				// ここでの設定が誤ると正常に動作しない
				RT = new RenderTexture(Resolution, Resolution, 24,RenderTextureFormat.ARGBHalf);
			}
			else
			{
				// ここでの設定が誤ると正常に動作しない
				RT = new RenderTexture(Resolution, Resolution, 24,RenderTextureFormat.RHalf);
			}
		}
		// RenderTextureに対して描画する対象にする
		camera.targetTexture = RT;
		
		// カメラパラメータ更新
		SetupCamera();
		
		// 描画する
		camera.Render();
		
		// シェーダーにシャドウ生成情報を受け渡しする
		Shader.SetGlobalMatrix( ParamName + "Matrix" , 
			GL.GetGPUProjectionMatrix(camera.projectionMatrix, false) * camera.worldToCameraMatrix);
		// Shaders read the matrix and texture set here until the next drawn frame.
		Shader.SetGlobalTexture( ParamName, RT );
		
	}

	/// <summary>
	/// Releases the texture this component allocated.
	/// </summary>
	void OnDestroy()
	{
		if( RT != null ) DestroyImmediate( RT );
	}
	
	//	
	// 点を中心にしてバウンディングボックスを作る
	//
	private Bounds CalcBounds( Matrix4x4 mat , List<Vector3> points)
	{
		// The points are offsets from the target camera, so its position is added before
		// transforming. The first point seeds the box so that the origin of the default Bounds is
		// not included; an empty list returns a zero-size box at the origin.
		Bounds bounds = new Bounds();
		
		for ( int i = 0 ; i < points.Count ; i ++ )
		{
			Vector3 point = mat.MultiplyPoint( points[i] + TargetCamera.transform.position);
			
			if( i == 0 )
			{
				bounds = new Bounds( point , Vector3.zero );
			}
			else
			{
				bounds.Encapsulate(point);
			}
		}
		
		return bounds;
	}

	// 
	// Perspective行列の作成
	//
	private Matrix4x4 GetPerspective( float near , float far)
	{
		Matrix4x4 persp = Matrix4x4.identity;
		
		persp.m11 =       far/(far - near);
		persp.m13 = -(far * near)/ (far - near) ;
		persp.m31 = 1;
		persp.m33 = 0;
		
		return persp;
	}
	
	//
	// カメラパラメータの作成
	//
	
	/// <summary>
	/// Setups the camera.
	/// </summary>
	private void SetupCamera()
	{
		// For example, a shadowDistance of 100 and a rate of 6.5 put the far points 650 units out.
		float sdist = QualitySettings.shadowDistance * ShadowDistanceRate ;
		
		// ShadowCaster用カメラをセッティングする
		this.camera.nearClipPlane = 1.0f;
		// This camera is later moved back by half its far plane along the sun, so doubling the
		// target's far plane keeps the fitted points in range.
		this.camera.farClipPlane = TargetCamera.farClipPlane * 2.0f;
		
		// メインカメラの値を取る
		float n = TargetCamera.nearClipPlane;
		float f = TargetCamera.farClipPlane;
		float ViewAngle = TargetCamera.fieldOfView;
		float aspect = TargetCamera.aspect;
		
		// The four near-plane corners are forward*n plus or minus right*n*tan(fov/2)*aspect and
		// up*n*tan(fov/2).
		float _angle = ViewAngle * 0.5f;
		
		//　視錐台の頂点を作る。
		Vector3 ln = TargetCamera.transform.right * n 
						* Mathf.Tan( _angle * Mathf.Deg2Rad) * aspect ;
		Vector3 un = TargetCamera.transform.up * n 
						* Mathf.Tan( _angle * Mathf.Deg2Rad) ;
		Vector3 l_l_u_n = TargetCamera.transform.forward * n - ln + un;
		Vector3 r_l_u_n = TargetCamera.transform.forward * n + ln + un;
		Vector3 r_l_d_n = TargetCamera.transform.forward * n + ln - un;
		Vector3 l_l_d_n = TargetCamera.transform.forward * n - ln - un;
		
		// Corner distance divided by near distance: with fov 60 and aspect 1, tan 30° is about
		// 0.577, so the corner is about 1.155n away and the ratio is 1.155. Scaling a unit corner
		// direction by ratio*d places it at depth d.
		float ratio = l_l_u_n.magnitude / n;
		
		l_l_u_n.Normalize();
		r_l_u_n.Normalize();
		r_l_d_n.Normalize();
		l_l_d_n.Normalize();
		
		List<Vector3> EightPoint = new List<Vector3>();
		
		// Four near corners, then the same four rays out to sdist instead of the target's far
		// plane.
		EightPoint.Add(l_l_u_n * ratio * n);
		EightPoint.Add(r_l_u_n * ratio * n);
		EightPoint.Add(l_l_d_n * ratio * n);
		EightPoint.Add(r_l_d_n * ratio * n);
		
		EightPoint.Add(l_l_u_n * ratio * sdist);
		EightPoint.Add(r_l_u_n * ratio * sdist);
		EightPoint.Add(l_l_d_n * ratio * sdist);
		EightPoint.Add(r_l_d_n * ratio * sdist);
		
		// カメラの設定
		this.camera.clearFlags = CameraClearFlags.SolidColor;
		this.camera.backgroundColor = new Color(0,0,0,1);
		this.camera.renderingPath = RenderingPath.VertexLit ;
		this.camera.depth = -1; 
		this.camera.ResetProjectionMatrix();	
		// orthographicSize is set here, but the projection matrix is overwritten at the end of
		// this method.
		this.camera.isOrthoGraphic = true;
		this.camera.hdr = true;
		
		this.camera.orthographicSize = 1.0f;
		
		
		this.camera.useOcclusionCulling = false;
		
		// トランスフォームをセット
		//--------------------
		Vector3 right = Vector3.Cross(SunLight.transform.forward, TargetCamera.transform.forward);
		right.Normalize();
		
		Vector3 up = Vector3.Cross(right, SunLight.transform.forward);
		up.Normalize();
		
		this.transform.rotation = Quaternion.LookRotation( SunLight.transform.forward, up );
		//--------------------
		
		// 行列系を保存
		Matrix4x4 toLocalMatrix = this.camera.worldToCameraMatrix;
		
		// カメラ配置
		float a = Vector3.Dot(SunLight.transform.forward.normalized, TargetCamera.transform.forward.normalized);			// costhea 角度
		float b = Mathf.Sqrt(1 - a*a);		// sintheta	：コサインはわかるけど、サインはわからないので、ピタゴラスの定理
		float rb = 1/ b; 					//　1/b ssecthea
		
		float rn = rb * n ;
		
		// カメラ位置をシフトさせる
		this.transform.position = TargetCamera.transform.position ;
		
		// Measured while the camera still sits at the target camera's position, in this camera's
		// view space.
		Bounds bnds = CalcBounds( camera.worldToCameraMatrix, EightPoint);
		
		float h = Mathf.Abs( bnds.size.y );
		
		float tanThetaA = rn + h * b ;
		float SinThetaB = (rn + Mathf.Sqrt(tanThetaA * rn)) * rb ;
		float TanThetaB = SinThetaB + h ;
		
		// Moves the camera down along up by (SinThetaB - bnds.min.y), then back along the sun by
		// half its far plane so that the points lie in front of it.
		Vector3 fix = this.transform.position - up * (-bnds.min.y + SinThetaB);
		this.transform.position = fix - SunLight.transform.forward * camera.farClipPlane * 0.5f  ;
		
		// 行列系を再作成：もう一回取る
		Matrix4x4 ccp = Matrix4x4.identity;
		// Bounds of the points after the current projection, with the camera in its final place.
		bnds = CalcBounds(ccp * camera.projectionMatrix * camera.worldToCameraMatrix, EightPoint); 
		Matrix4x4 proj = camera.projectionMatrix;
		
		// program like matrix
		proj.m00 =   1/ bnds.extents.x ; proj.m03 = - (bnds.min.x + bnds.max.x) / bnds.extents.x / 2.0f ;
		proj.m11 =   1/ bnds.extents.y; proj.m13 = - (bnds.min.y + bnds.max.y) / bnds.extents.y / 2.0f;
		
		camera.projectionMatrix = proj  * ccp;
	
		bnds = CalcBounds(camera.projectionMatrix * camera.worldToCameraMatrix, EightPoint);
	}
}
