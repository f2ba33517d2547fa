/*
 * Renders a physically based sky as a screen effect, with its atmosphere settings taken from the
 * scene's UA_PhysicalSky found in Start. Update builds a cloud rotation from elapsed time. When a
 * sky sphere material is set, Update also copies the sun direction, intensity, clouds and
 * atmosphere settings into it. OnRenderImage renders pass 0 into a half-resolution target and then
 * composites it with pass 1 onto the destination; bOptMode only copies the source. SetWorldPosInfo
 * and CustomGraphicsBlit build the frustum-corner data for a full-screen quad draw.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UA_PhysicalSkyImageEffect : ImageEffectBase
{
	public Light SunLight;

	/// <summary>
	/// Found once in Start, and OnRenderImage uses it on every frame.
	/// </summary>
	UA_PhysicalSky skyParam;
	public Material SyncSkySphereMaterial;
	[Range(1,100)]public float ISun = 10f;
	public Cubemap CloudCubemap;
	public float CloudRotationSpeed = 0.1f;
	[HideInInspector]public bool bOptMode = false;

	Matrix4x4 rotationMat;

	void Start()
	{

		skyParam = FindObjectOfType(typeof(UA_PhysicalSky)) as UA_PhysicalSky;

	}

	void OnEnable()
	{
	}

	void Update()
	{
		// The clouds turn about the Y axis by CloudRotationSpeed*Time.time degrees. Example: 0.1
		// after 600 seconds gives 60 degrees.
		rotationMat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, CloudRotationSpeed*Time.time, 0), Vector3.one);

		if( SyncSkySphereMaterial != null)
		{
			Vector3 SunDir = -SunLight.transform.forward;
			// Only the sphere material gets a sun direction with its height clamped at zero; the
			// screen pass gets the unclamped direction.
			SunDir.y = Mathf.Max(0, SunDir.y);
			SyncSkySphereMaterial.SetVector("_SunDir", SunDir);
			SyncSkySphereMaterial.SetFloat("ISun", ISun);
			
			SyncSkySphereMaterial.SetTexture("_Cloud", CloudCubemap);
			SyncSkySphereMaterial.SetMatrix("_CloudRot", rotationMat);

			skyParam.SetAtmosphereParams(SyncSkySphereMaterial);

		}
	}

	[ImageEffectOpaque]
	 void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Half-size half-float target with point filtering. Example: a 1920x1080 source gives
		// 960x540.
		RenderTexture lowRT = RenderTexture.GetTemporary( source.width/2, source.height/2, 0, RenderTextureFormat.ARGBHalf);
		lowRT.filterMode = FilterMode.Point;

		// Atmosphere settings go to the material even in bOptMode, before the branch.
		skyParam.SetAtmosphereParams(material);

		if(bOptMode)
		{
			Graphics.Blit(source, destination);
		}else{
			material.SetMatrix("_InvViewProj", (GL.GetGPUProjectionMatrix(camera.projectionMatrix, false) * camera.worldToCameraMatrix).inverse);

			Vector3 SunDir = -SunLight.transform.forward;
			material.SetVector("_SunDir", SunDir);
			
			material.SetFloat("ISun", ISun);
			material.SetTexture("_Cloud", CloudCubemap);
			material.SetMatrix("_CloudRot", rotationMat);
			
			material.SetTexture("_MainTex", source);
			Graphics.Blit(source, lowRT, material, 0);
			
			material.SetTexture("_SkyTex", lowRT);
			// Pass 1 reads the low-resolution sky written by pass 0 through _SkyTex, so the two
			// blits must stay in this order.
			Graphics.Blit(source, destination, material, 1);
		}
		// The temporary target is released on every frame on both branches.
		RenderTexture.ReleaseTemporary(lowRT);
	}

	void CustomGraphicsBlit(RenderTexture source, RenderTexture dest, Material fxMaterial, int passNr)
	{
		SetWorldPosInfo();
		RenderTexture.active = dest;
		
		fxMaterial.SetTexture("_MainTex", source);
		
		GL.PushMatrix();
		GL.LoadOrtho();

		fxMaterial.SetPass(passNr);
		
		GL.Begin(GL.QUADS);
		
		GL.MultiTexCoord2(0, 0.0f, 0.0f);
		// Each vertex's z equals the row of _FrustumCornersWS holding its corner, so bottom-left
		// carries 3 and top-left carries 0.
		GL.Vertex3(0.0f, 0.0f, 3.0f); // BL
		
		GL.MultiTexCoord2(0, 1.0f, 0.0f);
		GL.Vertex3(1.0f, 0.0f, 2.0f); // BR
		
		GL.MultiTexCoord2(0, 1.0f, 1.0f);
		GL.Vertex3(1.0f, 1.0f, 1.0f); // TR
		
		GL.MultiTexCoord2(0, 0.0f, 1.0f);
		GL.Vertex3(0.0f, 1.0f, 0.0f); // TL
		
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
		
		Vector3 toRight = camera.transform.right * camNear * Mathf.Tan (fovWHalf * Mathf.Deg2Rad) * camAspect;
		Vector3 toTop = camera.transform.up * camNear * Mathf.Tan(fovWHalf * Mathf.Deg2Rad);
		
		Vector3 topLeft = (camera.transform.forward * camNear - toRight + toTop);
		// Every corner ray has the length of the near-plane corner ray scaled out to the far
		// plane. Example: near 0.3, far 1000, fov 60 and aspect 1 give about 0.387*1000/0.3, or
		// 1291.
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
