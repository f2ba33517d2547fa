/*
 * Performs temporal anti-aliasing by keeping an accumulation buffer, the previous frame's depth
 * and a mip-mapped copy of the frame alive across frames. Each OnRenderImage first fits the
 * buffers to the output size and downsamples with pass 2. It then sets the jitter count on
 * UA_CameraProjectionSetting and binds the unjittered matrices together with last frame's
 * unjittered view-projection. Pass 0 blends into AccumFrame, pass 1 resolves to the screen, and
 * the frame ends by storing the matrix and depth (pass 3) for the next frame. Clear makes the next
 * frame overwrite the history with the current image.
 */
using UnityEngine;


	[RequireComponent(typeof(UA_CameraProjectionSetting))]
	[ExecuteInEditMode]
public class UA_TemporalAA : ImageEffectBase {
		
		[Range(0f,0.96f)]
		public float Accumulation = 0.85f;
		/// <summary>
		/// Scales buffer size from the screen size; it is ignored when the camera renders into a
		/// target texture.
		/// </summary>
		[HideInInspector]	public float BufferRate = 1.0f;
		[HideInInspector]	public RenderTexture AccumFrame;
		[HideInInspector]	public RenderTexture PreviousDepth;
		[HideInInspector]	public RenderTexture LowRes;
		/// <summary>
		/// Written by CalcPrevMatrix at the end of a frame and read as _PrevWVP_NoJitter at the
		/// start of the next.
		/// </summary>
		Matrix4x4 PreviousWVP_NoJitter;
		Matrix4x4 _PrevViewProj;
		/// <summary>
		/// Handed to the projection setting on every rendered frame; OnDisable sets it back to 0.
		/// </summary>
		int JitterCount = 32;
		bool ClearFlag = false;
		UA_CameraProjectionSetting m_cameraProjection;
		public void CalcPrevMatrix(){
			Matrix4x4 jitteredProj = camera.projectionMatrix;
			// The jittered projection is saved and the camera's projection is rebuilt with only
			// CalcShiftOnly applied. The product is recorded, then the jittered matrix is restored
			// so the camera keeps its jitter.
			camera.ResetProjectionMatrix();
			camera.projectionMatrix  =  m_cameraProjection.CalcShiftOnly( camera.projectionMatrix);
			PreviousWVP_NoJitter = camera.projectionMatrix * camera.worldToCameraMatrix;
			camera.projectionMatrix = jitteredProj;
		}
		public void Clear(){
			ClearFlag = true;
		}

		void OnEnable(){
			m_cameraProjection = GetComponent<UA_CameraProjectionSetting>();
			camera.depthTextureMode |= DepthTextureMode.DepthNormals;
		}
		void OnDisable(){
			m_cameraProjection.JitterCount = 0;
			// CreateRT makes the buffers again once the effect is back on.
			if( AccumFrame ) DestroyImmediate( AccumFrame );
			if( PreviousDepth ) DestroyImmediate( PreviousDepth );
			if( LowRes ) DestroyImmediate( LowRes );
		}
		Vector3 OldPosition;

		void CreateRT(){

			// Example: a 1920-pixel-wide screen with BufferRate 0.5 gives 960.
			int ScreenX =  (int)(Screen.width * BufferRate);
			int ScreenY =  (int)(Screen.height * BufferRate);
			if( camera.targetTexture != null ){
				ScreenX = camera.targetTexture.width;
				ScreenY = camera.targetTexture.height;
			}
			if( AccumFrame == null || AccumFrame.width != ScreenX || AccumFrame.height != ScreenY)
			{
				RenderTexture AccumFrameNew = new RenderTexture(ScreenX, ScreenY, 0, RenderTextureFormat.ARGB32);
				
				// The old history is scaled into the new buffer before it is destroyed, so a
				// resize keeps the accumulated image.
				Graphics.Blit(AccumFrame,AccumFrameNew);
				
				if( AccumFrame )
				{
					DestroyImmediate( AccumFrame );
				}
				AccumFrame = AccumFrameNew;
				AccumFrame.filterMode = FilterMode.Bilinear;
			}
			
			if( PreviousDepth == null || PreviousDepth.width != ScreenX || PreviousDepth.height != ScreenY)
			{
				
				if( PreviousDepth )
				{
					DestroyImmediate( PreviousDepth );
				}
				// A single-channel half-float target holding the depth that pass 3 writes.
				PreviousDepth = new RenderTexture(ScreenX, ScreenY, 0, RenderTextureFormat.RHalf);
			}
			if( LowRes == null || LowRes.width != ScreenX || LowRes.height != ScreenY)
			{
				if( LowRes )
				{
					DestroyImmediate( LowRes );
				}
				LowRes = new RenderTexture(ScreenX, ScreenY, 0, RenderTextureFormat.ARGB32);
				// Mips are rebuilt whenever pass 2 renders into this target.
				LowRes.useMipMap = true;
				LowRes.generateMips = true;
			}
	}
		void OnRenderImage (RenderTexture source, RenderTexture destination){
			CreateRT();

			

			RenderTexture rtTemp = RenderTexture.GetTemporary(AccumFrame.width,AccumFrame.height,0,RenderTextureFormat.ARGB32);
			
			// Pixel size comes from the screen size, not from the buffer size.
			material.SetVector("_PixelSize", new Vector4(1.0f / Screen.width, 1.0f / Screen.height, 0.0f, 0.0f));
			//テクスチャ縮小
			Graphics.Blit( source, LowRes, material, 2);
			
			//ジッター計算
			m_cameraProjection.JitterCount = JitterCount;
			
			//透視投影行列をコピー
			Matrix4x4 jitteredProj = camera.projectionMatrix;
			// The same save, reset, shift and restore steps as CalcPrevMatrix, so the three
			// matrices below describe the unjittered projection.
			camera.ResetProjectionMatrix();
			camera.projectionMatrix  =  m_cameraProjection.CalcShiftOnly( camera.projectionMatrix);
			//画面上のピクセル位置とデータを得るためのアンプロジェクション setPass0
			material.SetMatrix("_InvViewProj", (GL.GetGPUProjectionMatrix(camera.projectionMatrix, false) * camera.worldToCameraMatrix).inverse);
			material.SetMatrix("_InvProj", (GL.GetGPUProjectionMatrix(camera.projectionMatrix, false)).inverse);
			material.SetMatrix("_Proj", (GL.GetGPUProjectionMatrix(camera.projectionMatrix, false)));
			camera.projectionMatrix = jitteredProj;
			

			material.SetMatrix("_PrevWVP_NoJitter", PreviousWVP_NoJitter);
			material.SetFloat("_AccumBlend", Accumulation);
			
			//ブレンディングに使用するテクスチャを登録 setPass0
			material.SetTexture("_AccumTex", AccumFrame);
			//ブレンディングに使用する前フレームの深度情報テクスチャを登録　setPass0
			material.SetTexture("_PreviousDepth", PreviousDepth);
			//縮小テクスチャを登録 setPass0
			material.SetTexture("_LowResTex", LowRes);
			
			//カスタム拡張ブリッター
			//レンダーテクスチャのカリングなどを無視して，スクリーン全体に2Dポリゴンを貼り付けて処理
			CustomGraphicsBlit( source, rtTemp, material, 0);
			
			//当フレームとAccumフレームをブレンド
			Graphics.Blit( rtTemp, AccumFrame);
			
			// Runs after the blend, so a pending Clear replaces this frame's history with the raw
			// source.
			if( ClearFlag )	//トリガーを使えばフレームをクリアできる
			{
				Graphics.Blit(source, AccumFrame );
				ClearFlag = false;
			}
			
			material.SetTexture( "_AccumTex", AccumFrame );
			//最後に AccumFrameを元にしてアンチエイリアスをかける
			CustomGraphicsBlit( source, destination, material, 1);
			//次のフレームのために計算
			CalcPrevMatrix();
			RenderTexture.ReleaseTemporary( rtTemp );
			// Depth for the next frame is written last, after pass 0 has read the previous depth.
			Graphics.Blit( source, PreviousDepth, material, 3 );
			
		}

		void CustomGraphicsBlit( RenderTexture source, RenderTexture dest, Material fxMaterial, int passNr )
		{
			SetWorldPosInfo();
			RenderTexture.active = dest;
			
			fxMaterial.SetTexture( "_MainTex", source );
			
			GL.PushMatrix();
			GL.LoadOrtho();

			fxMaterial.SetPass( passNr );
			
			GL.Begin( GL.QUADS );
			
			GL.MultiTexCoord2( 0, 0.0f, 0.0f );
			// Each vertex's z equals its corner's row in _FrustumCornersWS, from 3 at bottom-left
			// to 0 at top-left.
			GL.Vertex3( 0.0f, 0.0f, 3.0f ); // BL
			
			GL.MultiTexCoord2( 0, 1.0f, 0.0f );
			GL.Vertex3( 1.0f, 0.0f, 2.0f ); // BR
			
			GL.MultiTexCoord2( 0, 1.0f, 1.0f );
			GL.Vertex3( 1.0f, 1.0f, 1.0f ); // TR
			
			GL.MultiTexCoord2( 0, 0.0f, 1.0f );
			GL.Vertex3( 0.0f, 1.0f, 0.0f ); // TL
			
			GL.End();
			GL.PopMatrix();
		}
		void SetWorldPosInfo()
		{
			float camNear = camera.nearClipPlane;
			float camFar = camera.farClipPlane;
			float camFov = camera.fieldOfView;
			float camAspect = camera.aspect;
			
			Matrix4x4 frustumCorners = Matrix4x4.identity;
			
			float fovWHalf = camFov * 0.5f;
			
			Vector3 toRight = camera.transform.right * camNear * Mathf.Tan (fovWHalf * Mathf.Deg2Rad) * (camAspect);
			Vector3 toTop = camera.transform.up * camNear * Mathf.Tan(fovWHalf * Mathf.Deg2Rad);
			
			Vector3 topLeft = (camera.transform.forward * camNear - toRight + toTop);
			// All four corner rays share the near-plane corner length scaled to the far plane.
			float camScale = topLeft.magnitude * camFar/camNear;
			
			topLeft.Normalize();
			topLeft *= camScale;
			
			Vector3 topRight = (camera.transform.forward * camNear + toRight + toTop);
			topRight.Normalize();
			topRight *= camScale;
			
			Vector3 bottomRight = (camera.transform.forward * camNear + toRight - toTop);
			bottomRight.Normalize();
			bottomRight *= camScale;
			
			Vector3 bottomLeft = (camera.transform.forward * camNear - toRight - toTop);
			bottomLeft.Normalize();
			bottomLeft *= camScale;
			
			frustumCorners.SetRow(0, topLeft);
			frustumCorners.SetRow(1, topRight);
			frustumCorners.SetRow(2, bottomRight);
			frustumCorners.SetRow(3, bottomLeft);
			
			material.SetMatrix("_FrustumCornersWS", frustumCorners);
			material.SetVector("_CameraWS", camera.transform.position);
			material.SetMatrix("_ViewMatrix", camera.cameraToWorldMatrix);
		}
	}
