using UnityEngine;

/// <summary>
/// Set transparent, near and distant shadows.
/// Attach this script to your Light.
/// 透過影・近景影・遠景影を設定します。
/// ライトにアタッチしてください。
/// </summary>
[RequireComponent(typeof(UA_DistantShadowSetting))]
[RequireComponent(typeof(Light))]
[ExecuteInEditMode]
public class UA_TransparentShadow : MonoBehaviour {	
	
	/// <summary>
	/// Cast shadows of transparent objects.
	/// 透過オブジェクトの影を生成します
	/// </summary>
	public bool EnableCastTransparentShadow = false;
	
	/// <summary>
	/// Receive opaque and transparent shadows.
	/// 不透過・透過の影を受けます
	/// </summary>
	public bool EnableTransparentReceiveShadow = false;
	
	/// <summary>
	/// Generate the distant shadowmap.
	/// 遠景マップを生成します。
	/// </summary>
	public bool EnableDistantShadowmap = false;
	
	//----------------------
	// シャドウ生成カメラ
	//----------------------
	
	/// <summary>
	/// The caster.
	/// </summary>
	[HideInInspector]
	public UA_ShadowCaster caster;
	
	/// <summary>
	/// The receiver.
	/// </summary>
	[HideInInspector]
	public UA_ShadowCaster receiver;
	
	/// <summary>
	/// The distant.
	/// </summary>
	[HideInInspector]
	public UA_ShadowCaster distant;
	
	//----------------------
	// Main render
	//----------------------
	
	/// <summary>
	/// The transparent replace shader.
	/// </summary>
	private Shader TransparentReplaceShader; // 透過シャドウ用特殊シェーダー
	
	/// <summary>
	/// The opaque replace shader.
	/// </summary>
	private Shader OpaqueReplaceShader; // 不透過シャドウ用特殊シェーダー
	
	public LayerMask RenderMask;
	public Camera TargetCamera;
	
	//----------------------
	// Shader params
	//----------------------
	
	private string casterParam = "_TransparentShadow";
	
	private string receiverParam = "_NearShadow";
	
	private string distantParam = "_FarShadow";
	
	/// <summary>
	/// シェーダーの初期化設定
	/// </summary>
	void Start () 
	{
		// Shaders are looked up by name; they must be included in the build or Find returns null
		// and the casters skip drawing.
		if(TransparentReplaceShader == null)
		{
			TransparentReplaceShader = Shader.Find("Hidden/UA_TransparentDistanceReplace");
		}
		
		if(OpaqueReplaceShader == null)
		{
			OpaqueReplaceShader = Shader.Find("Hidden/UA_OpaqueDistanceReplace");
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		//----------------------
		// 透過シャドウ
		//----------------------
		if(EnableCastTransparentShadow && caster == null)
		{
			// シャドウキャスト用のオブジェクトを作る
			GameObject o = new GameObject("Transparent_ShadowCaster");
			// Each caster camera is a disabled child so only UA_ShadowCaster renders it through
			// Render.
			o.transform.parent = this.transform;
			
			// キャスト用カメラを生成する
			Camera cam = o.AddComponent<Camera>();
			cam.enabled = false;
			cam.cullingMask = RenderMask;
			
			// シャドウ情報生成
			caster = o.AddComponent<UA_ShadowCaster>();
			caster.TransparentShadow = true;
		}
		//----------------------
		// シャドウの受側
		//----------------------
		if(EnableTransparentReceiveShadow && receiver == null)
		{
			// シャドウキャスト用のオブジェクトを作る
			GameObject o = new GameObject("Transparent_ShadowReceiver");
			o.transform.parent = this.transform;
			
			// キャスト用カメラを生成する
			Camera cam = o.AddComponent<Camera>();
			cam.enabled = false;
			cam.cullingMask = RenderMask;
			
			// シャドウ情報生成
			receiver = o.AddComponent<UA_ShadowCaster>();
		}
		//----------------------
		// 遠景用
		//----------------------
		if(EnableDistantShadowmap && distant == null)
		{
			// シャドウキャスト用のオブジェクトを作る
			GameObject o = new GameObject("FarShadowCaster");
			o.transform.parent = this.transform;
			
			// キャスト用カメラを生成する
			Camera cam = o.AddComponent<Camera>();
			cam.enabled = false;
			cam.cullingMask = RenderMask;
			
			// シャドウ情報生成
			distant = o.AddComponent<UA_ShadowCaster>();
			
		}
		
		//----------------------
		// パラメータ更新
		//----------------------
		
		// 透過シャドウ
		if(EnableCastTransparentShadow)
		{
			// Parameters are pushed every frame so inspector changes to TargetCamera reach
			// existing casters.
			caster.TargetCamera = TargetCamera;
			caster.ShadowCast_RepaceShader = TransparentReplaceShader;
			caster.ParamName = casterParam;
		}
		
		// シャドウの受側
		if( EnableTransparentReceiveShadow )
		{
			receiver.TargetCamera = TargetCamera;
			receiver.ShadowCast_RepaceShader = OpaqueReplaceShader;
			receiver.ParamName = receiverParam;
		}
		
		// 遠景用
		if( EnableDistantShadowmap )
		{
			distant.TargetCamera = TargetCamera;
			distant.ShadowCast_RepaceShader = OpaqueReplaceShader;
			distant.ParamName = distantParam;
		}

		//----------------------
		// 処理負荷軽減のため、使わないシャドウを破棄
		//----------------------
		if(!EnableCastTransparentShadow && caster != null)
		{
			// シャドウ情報を破棄
			GameObject.DestroyImmediate(caster.gameObject);
			// DestroyImmediate is used since this also runs in edit mode, where delayed Destroy is
			// not allowed.
			caster = null;
		}
		
		if(!EnableTransparentReceiveShadow && receiver != null)
		{
			// シャドウ情報を破棄
			GameObject.DestroyImmediate(receiver.gameObject);
			receiver = null;
		}
		
		if(!EnableDistantShadowmap && distant != null)
		{
			// シャドウ情報を破棄
			GameObject.DestroyImmediate(distant.gameObject);
			distant = null;
		}
		
		// 使わないシャドウの行列を無効化する
		// 透過シャドウ
		if(!EnableCastTransparentShadow)
		{
			// A zero matrix tells shaders the map for a disabled shadow type holds nothing to
			// sample.
			Shader.SetGlobalMatrix( casterParam + "Matrix" , Matrix4x4.zero);
		}
		
		// シャドウの受側
		if(!EnableTransparentReceiveShadow)
		{
			Shader.SetGlobalMatrix( receiverParam + "Matrix" , Matrix4x4.zero);
		}
		
		// 遠景用
		if(!EnableDistantShadowmap)
		{
			Shader.SetGlobalMatrix( distantParam + "Matrix" , Matrix4x4.zero);
		}
		
		//----------------------
		// 日光位置情報転送
		//----------------------
		
		Shader.SetGlobalVector("_SSSLightDir", 
			new Vector4(this.transform.forward.x,this.transform.forward.y,this.transform.forward.z,this.light.intensity));
		
	} // Update ENd
	
}// ClassEnd
