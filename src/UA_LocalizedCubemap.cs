/*
 * Renders reflections from localized cubemaps as an opaque image effect, then either adds
 * screen-space reflection or composites directly. Each UA_BoxCubemap with usable weight becomes a
 * LocalizedCubemapInfo for a sphere or box region. The list is built in Start, rebuilt every frame
 * outside play mode, and read by OnRenderImage. Each frame, regions around this object fill the
 * whole screen, spheres four per pass, while the rest are drawn as scaled primitive meshes; all of
 * them write into a half-float buffer that uses the scene's depth. SetWorldPosInfo gives every
 * pass its camera rays, and PrevTex keeps screen-space reflection history between frames.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UA_LocalizedCubemap : ImageEffectBase
{
	private List<Matrix4x4> invMatList;
	private List<Matrix4x4> pcInvMatList;
	private List<LocalizedCubemapInfo> localizedCubemapInfo;

	public Texture2D NoiseTexture;
	public bool EnableScreenSpaceReflection = true;

	private RenderTexture PrevTex;
	
	[HideInInspector]
	public Mesh SphereMesh;
	[HideInInspector]
	public Mesh CubeMesh;

	public bool Recalculate;
	[HideInInspector]
	public float SampleNoise = 0.01f;

	/// <summary>
	/// Rebuilds the list from every UA_BoxCubemap in the scene. A nonzero SphereRadius wins over
	/// BoxSize. A cubemap with both at zero, or with weight under 0.000001, gets no entry and is
	/// never drawn.
	/// </summary>
	private void InitLocalizedCubemapInfo(){
		localizedCubemapInfo = new List<LocalizedCubemapInfo>();
		foreach(var cubemap in FindObjectsOfType<UA_BoxCubemap>()){
			if(cubemap.LocalizedCubemapWeight<0.000001) continue;
			var center= cubemap.transform.position;
			if(cubemap.SphereRadius!=0){
				var info = new LocalizedCubemapInfo();
				info.RenderType = LocalizedCubemapInfo.LC_RENDERTYPE.SPHERE;
				info.cubemap = cubemap;
				info.SphereRegion = new Vector4(center.x, center.y, center.z, cubemap.SphereRadius);
				// The built-in sphere mesh has radius 0.5, so SphereRegionMatrix scales by twice
				// the radius to make the drawn mesh match the region.
				info.ModelToWorldMatrix = info.SphereRegionMatrix();
				
				localizedCubemapInfo.Add(info);
			}else if(cubemap.BoxSize!=Vector3.zero){
				var info = new LocalizedCubemapInfo();
				info.RenderType = LocalizedCubemapInfo.LC_RENDERTYPE.BOX;
				info.cubemap = cubemap;
				// Full BoxSize fits the unit cube mesh, which spans -0.5 to 0.5, to the box;
				// CalcContainAndWeight inverts this matrix for its test.
				info.ModelToWorldMatrix = Matrix4x4.TRS(cubemap.transform.position, cubemap.transform.rotation, cubemap.BoxSize);
				// Half the size puts the box faces at -1 and 1 in the space this inverse produces,
				// which is what _OuterBox receives.
				info.BoxRegion = Matrix4x4.TRS(cubemap.transform.position, cubemap.transform.rotation, cubemap.BoxSize*0.5f).inverse;
				localizedCubemapInfo.Add(info);
			}	
		}
	}

	/// <summary>
	/// The list must exist before the first OnRenderImage. Missing meshes are taken from temporary
	/// primitives whose GameObject is destroyed at once, leaving only the shared mesh.
	/// </summary>
	new void Start(){
		InitLocalizedCubemapInfo();
		if(SphereMesh==null){
			var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			SphereMesh = sphere.GetComponent<MeshFilter>().sharedMesh;
			DestroyImmediate(sphere);
		}
		if(CubeMesh==null){

			var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			CubeMesh = cube.GetComponent<MeshFilter>().sharedMesh;
			DestroyImmediate(cube);
		}
	}
	private void Update(){
		// Rebuilding each frame outside play mode picks up added, moved or edited cubemaps; in
		// play mode the list is fixed after Start.
		if(!Application.isPlaying) InitLocalizedCubemapInfo();
		if(Recalculate)
		{
			for(int i=0;i<localizedCubemapInfo.Count;i++)
			{
				// The argument grows by five with list position, so three entries get 5, 10 and
				// 15. The flag clears afterwards, so each request captures once.
				localizedCubemapInfo[i].cubemap.UpdateRender((i+1)*5);
			}
			Recalculate = false;
		}
	}
	
	void OnEnable(){
		// The OR adds depth and normals while keeping any depth modes already requested.
		this.camera.depthTextureMode |= DepthTextureMode.DepthNormals;
	}

	void OnDisable(){
		// PrevTex is made again on the next frame with screen-space reflection.
		if(PrevTex) DestroyImmediate(PrevTex);
	}
	
	[ImageEffectOpaque]
	private void OnRenderImage(RenderTexture source, RenderTexture destination){
		var ReflectionBuffer = RenderTexture.GetTemporary(source.width,source.height,0,RenderTextureFormat.ARGBHalf);
		// Color goes to the reflection buffer but depth comes from the scene, so the mesh draws
		// below meet scene depth; only color is cleared.
		Graphics.SetRenderTarget(ReflectionBuffer.colorBuffer, source.depthBuffer);
		GL.Clear(false, true, new Color32(0,0,0,1));		
		for(int i=0;i<localizedCubemapInfo.Count;i++)
		{
			var info = localizedCubemapInfo[i];
			// Every entry is updated before filtering, because both the fullscreen passes and the
			// mesh draws read Contain and CurrentWeight.
			info.CalcContainAndWeight(transform.position);
		}
		var infos= new List<LocalizedCubemapInfo>();
		for(int i=0;i<localizedCubemapInfo.Count;i++)
		{
			var info = localizedCubemapInfo[i];
			if(!info.Contain) continue;
			if(info.CurrentWeight<=0.01) continue;
			if(info.RenderType == LocalizedCubemapInfo.LC_RENDERTYPE.SPHERE) infos.Add(info);
		}
		material.SetFloat("_SampleNoise", SampleNoise);
		material.SetMatrix("_InvViewProj", (GL.GetGPUProjectionMatrix(camera.projectionMatrix, false) * camera.worldToCameraMatrix).inverse);
				
		// Pass 2 takes four sphere slots suffixed 0 to 3. With six spheres, the first pass uses
		// entries 0 to 3; the second uses 4 and 5, and slots 2 and 3 get entry 5 through
		// SetInvalidParam with zero weight. With none, no pass runs.
		var batchSize = 4;
		int loopCount =0;
		while(loopCount<infos.Count)
		{
			for(int i=0;i<batchSize;i++)
			{
				var index = loopCount+i;
				var info = infos[index<infos.Count?index:infos.Count-1];
				if(index<infos.Count) info.SetMaterialParam(material, i.ToString());
				else info.SetInvalidParam(material, i.ToString());
			}
			CustomGraphicsBlit(material, 2);
			loopCount += batchSize;
		}
		// Each box around this object gets its own fullscreen pass 6 with unsuffixed parameters.
		for(int i=0;i<localizedCubemapInfo.Count;i++)
		{
			var info = localizedCubemapInfo[i];
			if(!info.Contain) continue;
			if(info.RenderType!= LocalizedCubemapInfo.LC_RENDERTYPE.BOX) continue;
			info.SetMaterialParam(material);
			CustomGraphicsBlit(material, 6);
		}

		Graphics.SetRenderTarget(ReflectionBuffer.colorBuffer, source.depthBuffer);
		for(int i=0;i<localizedCubemapInfo.Count;i++)
		{
			var info = localizedCubemapInfo[i];
			// Regions already filled fullscreen are skipped, as are those under 0.01 weight; a box
			// always has weight 1, so only Contain decides for it.
			if(info.Contain||info.CurrentWeight<0.01) continue;
			info.SetMaterialParam(material);
			switch(info.RenderType){
			case LocalizedCubemapInfo.LC_RENDERTYPE.SPHERE: GeometryGraphicsBlit(material, 3, SphereMesh, info.ModelToWorldMatrix); break;
			case LocalizedCubemapInfo.LC_RENDERTYPE.BOX: GeometryGraphicsBlit(material, 7, CubeMesh, info.ModelToWorldMatrix);break;
			}
		}
			


		material.SetMatrix("_SSRProj", camera.projectionMatrix);
		material.SetMatrix("_SSRView", camera.worldToCameraMatrix);
		material.SetTexture("_SSRNoise", NoiseTexture);
		// PrevTex is bound before it is rewritten below, so pass 4 reads the previous frame's
		// history; on the first such frame it is still null.
		material.SetTexture("_SSRPrevTex", PrevTex);
		material.SetTexture("_ReflectionTex", ReflectionBuffer);
		
		if(EnableScreenSpaceReflection){
			var tempBuffer = RenderTexture.GetTemporary(source.width,source.height,0,RenderTextureFormat.ARGBHalf);
			Graphics.Blit(source,tempBuffer, material, 4);
			
			if(!PrevTex)
			{
				// The history is fixed at 512 by 512 with mipmaps whatever the screen size, and
				// lasts until OnDisable.
				PrevTex = new RenderTexture(512,512,0,RenderTextureFormat.ARGBHalf);
				PrevTex.generateMips = true;
				PrevTex.useMipMap = true;
			}
			var prevTexBuffer = RenderTexture.GetTemporary(1024,1024,0,RenderTextureFormat.ARGBHalf);
			
			material.SetVector("_PixelSize", new Vector4(1.0f/source.width,1.0f/source.height,0,0));
			Graphics.Blit(destination, prevTexBuffer, material, 1);
			// _PixelSize must match whatever texture each pass 1 blit reads, here the 1024x1024
			// buffer and then the source-sized one.
			material.SetVector("_PixelSize", new Vector4(1.0f/1024.0f,1.0f/1024.0f,0,0));
			Graphics.Blit(prevTexBuffer, PrevTex, material, 1);
			RenderTexture.ReleaseTemporary(prevTexBuffer);
			
			// Set after pass 4 has run, so this frame's matrix stays in the material for next
			// frame's pass 4, alongside the PrevTex written now.
			material.SetMatrix("_SSRPrevViewProj", camera.projectionMatrix*camera.worldToCameraMatrix);
			material.SetVector("_PixelSize", new Vector4(1.0f/source.width,1.0f/source.height,0,0));
			Graphics.Blit(tempBuffer, PrevTex, material, 1);	
			

			Graphics.Blit(tempBuffer, destination);
			RenderTexture.ReleaseTemporary(tempBuffer);
		}
		else{
			// Without screen-space reflection, pass 5 writes straight to the destination with
			// _ReflectionTex bound, and PrevTex is neither made nor updated.
			Graphics.Blit(source, destination, material, 5);
		}
     
	    RenderTexture.ReleaseTemporary (ReflectionBuffer);
	}

	/// <summary>
	/// Makes dest active and binds source as _MainTex before drawing; the overload below draws into
	/// whatever target is already set, which is how OnRenderImage reaches the reflection buffer.
	/// </summary>
	void CustomGraphicsBlit(RenderTexture source, RenderTexture dest, Material fxMaterial, int passNr){
		SetWorldPosInfo();
		RenderTexture.active = dest;
		fxMaterial.SetTexture("_MainTex", source);
		
		GL.PushMatrix();
		GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection		
		
		fxMaterial.SetPass(passNr);
		
		GL.Begin(GL.QUADS);
		
		// Each vertex's z equals the _FrustumCornersWS row that holds its corner's ray:
		// bottom-left 3, bottom-right 2, top-right 1, top-left 0.
		GL.MultiTexCoord2(0, 0.0f, 0.0f);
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
	void CustomGraphicsBlit( Material fxMaterial, int passNr){
		SetWorldPosInfo();
		
		GL.PushMatrix();
		GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection		
		
		fxMaterial.SetPass(passNr);
		
		GL.Begin(GL.QUADS);
		
		GL.MultiTexCoord2(0, 0.0f, 0.0f);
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

	void GeometryGraphicsBlit(Material fxMaterial, int passNr, Mesh m, Matrix4x4 matrix){
		SetWorldPosInfo();
		fxMaterial.SetPass(passNr);
		Graphics.DrawMeshNow(m,matrix);
	}
	/// <summary>
	/// Builds rays from the camera position to the four far-plane corners. With near 0.3, far 1000,
	/// 60 degree field of view and aspect 1, each side offset is 0.3 times tan 30, about 0.173, the
	/// top-left near vector is about 0.387 long, and camScale is about 1291.
	/// </summary>
	void SetWorldPosInfo(){
		float camNear = this.camera.nearClipPlane;
		float camFar = this.camera.farClipPlane;
		float camFov = this.camera.fieldOfView ;
		float camAspect = this.camera.aspect ;
		
		Matrix4x4 frustumCorners = Matrix4x4.identity;

		float fovWHalf = camFov * 0.5f;
		
		var toRight = this.camera.transform.right * camNear * Mathf.Tan (fovWHalf * Mathf.Deg2Rad) * camAspect;
		var toTop = this.camera.transform.up * camNear * Mathf.Tan (fovWHalf * Mathf.Deg2Rad);
		
		var topLeft = (this.camera.transform.forward * camNear - toRight + toTop);
		// All four near corners are equally far from the camera, so one scale puts each normalized
		// corner at its far-plane corner.
		var camScale = topLeft.magnitude * camFar/camNear;	

		topLeft.Normalize();
		topLeft *= camScale;
		
		var topRight = (this.camera.transform.forward * camNear + toRight + toTop);
		topRight.Normalize();
		topRight *= camScale;
		
		var bottomRight = (this.camera.transform.forward * camNear + toRight - toTop);
		bottomRight.Normalize();
		bottomRight *= camScale;
		
		var bottomLeft = (this.camera.transform.forward * camNear - toRight - toTop);
		bottomLeft.Normalize();
		bottomLeft *= camScale;

		frustumCorners.SetRow(0, topLeft);
		frustumCorners.SetRow(1, topRight);
		frustumCorners.SetRow(2, bottomRight);
		frustumCorners.SetRow(3, bottomLeft);
		
		material.SetMatrix ("_FrustumCornersWS", frustumCorners);		
		material.SetVector ("_CameraWS", this.camera.transform.position);		
		// _ViewMatrix receives the camera-to-world matrix.
		material.SetMatrix ("_ViewMatrix", this.camera.cameraToWorldMatrix);
	}
	/// <summary>
	/// Only raises the flag; captures run in the next Update.
	/// </summary>
	public void Recapture(){
		Recalculate=true;
	}
}
public class LocalizedCubemapInfo{
	public enum LC_RENDERTYPE{
		SPHERE,
		BOX
	}
	public LC_RENDERTYPE RenderType;
	public Vector4 SphereRegion;
	public Matrix4x4 BoxRegion;
	public Matrix4x4 ModelToWorldMatrix;
	public float CurrentWeight;
	public bool Contain;
	public UA_BoxCubemap cubemap;
	
	public Matrix4x4 SphereRegionMatrix(){
		return  Matrix4x4.TRS(SphereRegion, Quaternion.identity, new Vector3(SphereRegion.w, SphereRegion.w, SphereRegion.w)*2.0f);
	}
	public void CalcContainAndWeight(Vector3 position){
		if(RenderType == LC_RENDERTYPE.SPHERE){
			var dist = (position-cubemap.transform.position).magnitude;
			// Radius 5 at distance 10 gives weight 5 / 10 / 10 = 0.05 and no containment, so it is
			// drawn as a mesh; at distance 60 the weight is about 0.0083 and it is skipped.
			Contain = dist< SphereRegion.w+1;
			CurrentWeight = SphereRegion.w/dist/10f;
		}
		if(RenderType == LC_RENDERTYPE.BOX){
			// The full-size inverse puts faces at ±0.5, so the 0.7 limit reaches past them: a box
			// 10 wide contains points up to 7 units from its centre on each local axis.
			var local = (ModelToWorldMatrix.inverse).MultiplyPoint(position);
			if(Mathf.Abs(local.x)<.7f && Mathf.Abs(local.y)<.7f && Mathf.Abs(local.z)<.7f){
				Contain = true;
			}else{
				Contain = false;
			}
			CurrentWeight = 1.0f;
		}
	}
	/// <summary>
	/// num is a slot suffix, 0 to 3 for batched spheres or empty for single draws. Every parameter
	/// is written whatever the shape, so boxes send a zero SphereRegion.
	/// </summary>
	public void SetMaterialParam(Material material, string num=""){
		material.SetVector("_Weight"+num, new Vector4(cubemap.LocalizedCubemapWeight*CurrentWeight,0,0,0));
		material.SetTexture("_Cubemap"+num, cubemap.rMap);
		material.SetVector("_CubemapPos"+num, cubemap.CubemapCenter);
		material.SetVector("_SphereRegion"+num, SphereRegion);
		material.SetFloat("_SphereWeight"+num, CurrentWeight);
		material.SetMatrix("_OuterBox"+num, BoxRegion);
	}
	/// <summary>
	/// Fills an unused batch slot with zero weight and a sphere of radius 0.001 at this region's
	/// centre, still binding a real cubemap.
	/// </summary>
	public void SetInvalidParam(Material material, string num){
		material.SetFloat("_Weight"+num, 0);
		material.SetTexture("_Cubemap"+num, cubemap.rMap);
		material.SetVector("_CubemapPos"+num, SphereRegion);
		material.SetVector("_SphereRegion"+num, new Vector4(SphereRegion.x, SphereRegion.y, SphereRegion.z, 0.001f));
	}
}
