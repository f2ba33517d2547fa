using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class UA_BoxCubemap : MonoBehaviour
{
	public enum CubemapSize
	{
		x8 = 8,
		x16 = 16,
		x32 = 32,
		x64 = 64,
		x128 = 128,
		x256 = 256,
		x512 = 512,
	}

	[HideInInspector]
	public List<Material> RefMaterials;
	public CubemapGeometryType geometryType;
	public Vector3 BoxSize;
	public float SphereRadius;

	int LastRenderedWH;

	[HideInInspector]
	public RenderTexture rMap;
	RenderTexture tempMap;

	public List<Transform> DeActivateModels;
	List<bool> DeActivateOrigActive;

	[HideInInspector] public Material FilterMaterial;
	Vector3 PreviewPos;
	Material PrevMaterial;
	[HideInInspector] public Shader PreviewShader;

	public CubemapSize size = CubemapSize.x32;

	RenderTexture[] TempRenderTex;
	[HideInInspector] public GameObject SixBox;
	[HideInInspector] public GameObject SixBoxInstance;

	public Cubemap RGBI;

	public string UniqueID;

	public int texSize 
	{
		get
		{
			return (int)size;
		}
	}

	public Vector4 CubemapCenter 
	{
		get
		{
			if(transform.childCount==1)
				return transform.GetChild(0).position;
			return transform.position;
		}
	}

	public LayerMask RenderMask=1;
	public CameraClearFlags ClearFlags=CameraClearFlags.SolidColor;
	[Range(0f,100f)]public float LocalizedCubemapWeight=1;

	void CreatePreviewMaterial()
	{
		if (!Application.isEditor)
			return;

		if (PreviewShader != null)
		{
			if (PrevMaterial != null)
				DestroyImmediate(PrevMaterial);

			PrevMaterial = new Material(PreviewShader);
			PrevMaterial.SetColor("_Color",new Color32(0,0,0,1));

			if (rMap)
				PrevMaterial.SetTexture("_Cube", rMap);

			PrevMaterial.hideFlags = HideFlags.DontSave;
			renderer.material = PrevMaterial;
		}
	}

	[HideInInspector]
	public bool RenderStartup;
	int StartUpFrame = -1;

	// Use this for initialization
	void Start () 
	{
		rMap = MakeRenderTexture(false); 
		FilterMaterial = new Material (Shader.Find ("IBL/IBLFilter"));
		PreviewShader = Shader.Find ("IBL/PreviewAndCopy");
		GenPrefilteredMipmap ();

		StartUpFrame = -1;
		if(RenderStartup)
		{
			StartUpFrame = UnityEngine.Random.Range(2,30);
		}


		TempRenderTex = new RenderTexture[6];

		if (GetComponent<MeshFilter> ().sharedMesh == null)
		{
			GameObject go = GameObject.CreatePrimitive (PrimitiveType.Sphere);
			GetComponent<MeshFilter> ().sharedMesh = go.GetComponent<MeshFilter> ().sharedMesh;
			DestroyImmediate (go);
		}

		renderer.castShadows = false;
		renderer.receiveShadows = false;

		if (UniqueID == null || UniqueID.Length == 0)
			UniqueID = Guid.NewGuid ().ToString ();
	}

	void Update () {
		if (transform.localScale != Vector3.one*0.2f)
			transform.localScale = Vector3.one*0.2f;

		SetParamToMaterial ();
			
		if(StartUpFrame--==0)
		{
			RenderCube ();
			Copy ();
			GenPrefilteredMipmap ();
		}

		if(TempRenderTex!=null)
		{
			for (int i = 0; i < TempRenderTex.Length; i++)
			{
				if(TempRenderTex[i]!=null)
				{
					DestroyImmediate(TempRenderTex[i]);
					TempRenderTex[i]=null;
				}
			}
		}

		if(GetComponent<SphereCollider>()!=null)
			SphereRadius=GetComponent<SphereCollider>().radius;
		if(GetComponent<BoxCollider>()!=null)
			BoxSize=GetComponent<BoxCollider>().size;
	}

	public int ForceRender(int i)
	{
		DestroyRT (ref rMap);

		if (DeActivateModels != null && DeActivateModels.Count > 0)
		{
			StartUpFrame = i++;
			return i;
		}

		RenderCube ();
		Copy ();
		GenPrefilteredMipmap ();

		return i;
	}

	public void UpdateRender(int i)
	{
		DestroyRT (ref rMap);
		StartUpFrame = i;
	}

	void DestroyRT(ref RenderTexture rt)
	{
		if (Application.isEditor)
			DestroyImmediate (rt);
		else
			Destroy (rt);
		
		rt = null;
	}

	public float radicalInverse_VdC (uint bits) 
	 {
		 bits = (bits << 16) | (bits >> 16);
		 bits = ((bits & 0x55555555) << 1) | ((bits & 0xAAAAAAAA) >> 1);
		 bits = ((bits & 0x33333333) << 2) | ((bits & 0xCCCCCCCC) >> 2);
		 bits = ((bits & 0x0F0F0F0F) << 4) | ((bits & 0xF0F0F0F0) >> 4);
		 bits = ((bits & 0x00FF00FF) << 8) | ((bits & 0xFF00FF00) >> 8);
		 return (float)(bits) * 2.3283064365386963e-10f; // / 0x100000000
	}

	void SetFilterMaterialParam(CubemapFace f,int _mip)
	{
		Vector3 front=Vector3.zero, up=Vector3.zero, right=Vector3.zero;

		switch (f) 
		{
		case CubemapFace.NegativeX:
			front = new Vector3 ( -1,  0,  0);
			up = new Vector3 (  0,  1,  0);
			right = new Vector3 (  0,  0,  1);
			break;
		case CubemapFace.PositiveX:
			front = new Vector3 (  1,  0,  0);
			up = new Vector3 (  0,  1,  0);
			right = new Vector3 (  0,  0, -1);
			break;
		case CubemapFace.NegativeY:
			front = new Vector3 (  0, -1,  0);
			up = new Vector3 (  0,  0,  1);
			right = new Vector3 (  1,  0,  0);
			break;
		case CubemapFace.PositiveY:
			front = new Vector3 (  0,  1,  0);
			up = new Vector3 (  0,  0, -1);
			right = new Vector3 (  1,  0,  0);
			break;
		case CubemapFace.NegativeZ:
			front = new Vector3 (  0,  0, -1);
			up = new Vector3 (  0,  1,  0);
			right = new Vector3 ( -1,  0,  0);
			break;
		case CubemapFace.PositiveZ:
			front = new Vector3 (  0,  0,  1);
			up = new Vector3 (  0,  1,  0);
			right = new Vector3 (  1,  0,  0);
			break;
		}

		FilterMaterial.SetVector ("_FrontDir", front);
		FilterMaterial.SetVector ("_UpDir", up);
		FilterMaterial.SetVector ("_RightDir", right);

		int sampleCount=128;
		for (int i=0; i<sampleCount; i++) 
		{
			float h = radicalInverse_VdC ((uint)i);
			FilterMaterial.SetFloat ("_HmSample" + i, h);
		}
			
		if (tempMap != null) 
		{
			FilterMaterial.SetFloat ("_Compress", 0);
			FilterMaterial.SetTexture ("_Cube", tempMap);
		} 
		else 
		{
			FilterMaterial.SetFloat ("_Compress", 1);
			FilterMaterial.SetTexture ("_Cube", RGBI);
		}

		FilterMaterial.SetFloat ("_Roughness", _mip * 0.1f);
		FilterMaterial.SetFloat ("_Mip", _mip * 1.0f);
		FilterMaterial.SetFloat ("_Transition", 1);
	}

	void GenPrefilteredMipmap()
	{
		RenderTexture temp = RenderTexture.GetTemporary (2, 2);

		List<CubemapFace> list=new List<CubemapFace>();
		list.Add(CubemapFace.PositiveX);
		list.Add(CubemapFace.PositiveY);
		list.Add(CubemapFace.PositiveZ);
		list.Add(CubemapFace.NegativeX);
		list.Add(CubemapFace.NegativeY);
		list.Add(CubemapFace.NegativeZ);

		int width = texSize;
		for (int i = 0; i < 12 && width > 0; width /= 2, i++) 
		{
			for (int face=0;face<6;face++)
			{
				SetFilterMaterialParam (list[face], i);
				Graphics.SetRenderTarget (rMap, i, list[face]);
				GL.Clear (true, true, new Color (1, 0, 1, 0));
				GL.PushMatrix ();
				GL.LoadPixelMatrix (0, width, width, 0);
				Graphics.DrawTexture (new Rect (0, 0, width, width), temp, FilterMaterial);
				GL.PopMatrix ();
				Graphics.SetRenderTarget (null);
			}
		}
		CreatePreviewMaterial ();
		RenderTexture.ReleaseTemporary (temp);
	}

	public Matrix4x4 CalcMat() 
	{
		return (Matrix4x4.TRS (transform.position, transform.rotation, BoxSize / 2.0f).inverse);
	}

	public void SetParamToMaterial()
	{
		if(RefMaterials==null)
			return;

		for (int i = 0; i < RefMaterials.Count; i++) 
		{
			RefMaterials[i].SetTexture("_Cube0",rMap);
			RefMaterials[i].SetVector("_CubemapPos0",CubemapCenter);
			RefMaterials[i].SetMatrix("_WorldToLocal0",CalcMat());
		}
	
	}
		
	RenderTexture MakeRenderTexture(bool bTemp)
	{
		RenderTextureFormat rFmt = RenderTextureFormat.ARGBHalf;
		RenderTexture rt = new RenderTexture (texSize, texSize, 24, rFmt);

		if(!bTemp)
			rt.generateMips=false;
		else
			rt.generateMips=true;
		
		rt.isCubemap = true;
		rt.useMipMap=true;
		rt.filterMode=FilterMode.Trilinear;
		rt.Create ();

		return rt;
	}

	RenderTexture MakeDepthRenderTexture(bool bTemp)
	{
		RenderTextureFormat rFmt=RenderTextureFormat.RHalf;
		RenderTexture rt = new RenderTexture (texSize*2, texSize*2, 8, rFmt);
		rt.isCubemap = true;
		rt.Create ();
		return rt;
	}
		
	void RenderCube()
	{
		if (rMap == null || rMap.width!=texSize) 
		{
			if(rMap!=null)
			{
				DestroyRT(ref rMap);
			}

			rMap = MakeRenderTexture (false);
		}

		Render ();
		SetParamToMaterial ();
	}

	Quaternion GetRotation(int i)
	{

		switch(i)
		{
		case 0: 
			return Quaternion.Euler(0,90,0);
		case 1:
			return Quaternion.Euler(0,-90,0);
		case 2:
			return Quaternion.Euler(-90,0,0);
		case 3:
			return Quaternion.Euler(90,0,0);
		case 4:
			return Quaternion.Euler(0,0,0);
		case 5:
			return Quaternion.Euler(0,180,0);
		}

		return Quaternion.Euler (0, 0, 0);
	}
		
	void RenderALLFace(Camera c)
	{
		for(int i = 0 ;i < 6 ; i++)
		{
			c.transform.rotation=GetRotation(i);
			c.targetTexture=TempRenderTex[i];
			c.Render();
		}
	}

	void Render()
	{
		for(int i=transform.childCount-1;i>=0;i--)
		{
			DestroyImmediate(transform.GetChild(i).gameObject);
		}

		Deactivate();

		GameObject go = new GameObject ("cam", new System.Type[]{typeof(Camera)});
		go.hideFlags=HideFlags.DontSave;
		go.transform.position = CubemapCenter;
		go.transform.rotation = Quaternion.identity;
		go.camera.renderingPath=RenderingPath.DeferredLighting;
		go.camera.clearFlags=ClearFlags;
		go.camera.fieldOfView = 90;
		go.camera.nearClipPlane = 0.2f;
		go.camera.farClipPlane=5000;
		go.camera.hdr=true;
		go.camera.cullingMask=RenderMask;
		go.camera.useOcclusionCulling=false;

		if(TempRenderTex==null)
		{
			TempRenderTex=new RenderTexture[6];
		}
		for (int i = 0; i < TempRenderTex.Length; i++)
		{
			if(TempRenderTex[i]==null)
			{
				TempRenderTex[i]=new RenderTexture(texSize,texSize,24,RenderTextureFormat.ARGBHalf);
			}
		}

		RenderALLFace (go.camera);
		if (SixBoxInstance == null) 
		{
			SixBoxInstance=Instantiate(SixBox, CubemapCenter, Quaternion.identity) as GameObject;
			Transform tran=transform;
			if(tran.childCount!=0)
				tran=tran.GetChild(0);
			SixBoxInstance.transform.parent=tran;
			SixBoxInstance.transform.rotation=Quaternion.identity;

			SixBoxInstance.layer=gameObject.layer;
		}

		Material[] m=SixBoxInstance.renderer.sharedMaterials;
		for(int i=0;i<m.Length;i++)
		{
			string s=m[i].name;
			if(s=="NX")m[i].SetTexture("_MainTex",TempRenderTex[0]);
			if(s=="PX")m[i].SetTexture("_MainTex",TempRenderTex[1]);
			if(s=="PY")m[i].SetTexture("_MainTex",TempRenderTex[2]);
			if(s=="NY")m[i].SetTexture("_MainTex",TempRenderTex[3]);
			if(s=="PZ")m[i].SetTexture("_MainTex",TempRenderTex[4]);
			if(s=="NZ")m[i].SetTexture("_MainTex",TempRenderTex[5]);
		}

		DestroyImmediate (go);

		Activate();
	}

	void CopyHDR() 
	{
		GameObject go = new GameObject ("cam", new System.Type[]{typeof(Camera)});
		go.hideFlags=HideFlags.DontSave;
		go.transform.position = CubemapCenter;
		go.transform.rotation = Quaternion.identity;
		go.camera.renderingPath = RenderingPath.DeferredLighting;
		go.camera.clearFlags = CameraClearFlags.SolidColor;
		go.camera.nearClipPlane =0.00001f;
		go.camera.farClipPlane = 0.1f;
		go.camera.hdr=true;
		go.camera.cullingMask = 1 << gameObject.layer;
		go.camera.useOcclusionCulling=false;

		go.camera.RenderToCubemap (rMap);
		DestroyImmediate (go);
	}

	public void Copy()
	{
		GameObject go = new GameObject ("cam", new System.Type[]{typeof(Camera)});
		go.hideFlags=HideFlags.DontSave;
		go.transform.position = CubemapCenter;
		go.transform.rotation = Quaternion.identity;
		go.camera.renderingPath = RenderingPath.DeferredLighting;
		go.camera.clearFlags = CameraClearFlags.SolidColor;
		go.camera.nearClipPlane =0.001f; 
		go.camera.farClipPlane = 0.02f;
		go.camera.hdr=false;
		go.camera.cullingMask=(1 << gameObject.layer);
		go.camera.useOcclusionCulling=false;

		go.camera.RenderToCubemap (RGBI);
		DestroyImmediate (go);
	}

	public void Deactivate()
	{
		if(DeActivateModels == null)return;
		DeActivateOrigActive = new List<bool> ();
		foreach (Transform t in DeActivateModels)
		{
			if(t==null)
			{
				DeActivateOrigActive.Add(false);
				continue;
			}

			DeActivateOrigActive.Add(t.gameObject.activeSelf);
			t.gameObject.SetActive (false);
		}
	}

	public void Activate()
	{
		if(DeActivateModels==null)return;
		for (int i = 0; i < DeActivateModels.Count; i++)
		{
			if(DeActivateModels[i]==null)
				continue;
			DeActivateModels[i].gameObject.SetActive (DeActivateOrigActive[i]);
			
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.cyan;

		if (geometryType == CubemapGeometryType.BOX)
			DrawGizmoBox ();
		else
			DrawGizmoSphere ();
	}

	void DrawGizmoSphere()
	{
		Gizmos.DrawWireSphere (transform.position, SphereRadius);
	}

	void DrawGizmoBox()
	{
		Gizmos.DrawLine (transform.position, transform.position + transform.forward * BoxSize.z * 0.5f);
		Gizmos.DrawWireCube ((transform.position + transform.forward * BoxSize.z * 0.5f), Vector3.one * 0.2f);

		Gizmos.DrawLine (transform.position, transform.position - transform.forward * BoxSize.z * 0.5f);
		Gizmos.DrawWireCube ((transform.position - transform.forward * BoxSize.z * 0.5f), Vector3.one * 0.2f);

		Gizmos.DrawLine (transform.position, transform.position + transform.right * BoxSize.x * 0.5f);
		Gizmos.DrawWireCube ((transform.position + transform.right * BoxSize.x * 0.5f), Vector3.one * 0.2f);

		Gizmos.DrawLine (transform.position, transform.position - transform.right * BoxSize.x * 0.5f);
		Gizmos.DrawWireCube ((transform.position - transform.right * BoxSize.x * 0.5f), Vector3.one * 0.2f);

		Gizmos.DrawLine (transform.position, transform.position + transform.up * BoxSize.y * 0.5f);
		Gizmos.DrawWireCube ((transform.position + transform.up * BoxSize.y * 0.5f), Vector3.one * 0.2f);


		Gizmos.DrawLine (transform.position, transform.position - transform.up * BoxSize.y * 0.5f);
		Gizmos.DrawWireCube ((transform.position - transform.up * BoxSize.y * 0.5f), Vector3.one * 0.2f);

	}

	[System.Serializable]
	public enum CubemapGeometryType
	{
		SPHERE=0,
		BOX=1
	}
}
