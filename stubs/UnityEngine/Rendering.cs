// Stand-in for the engine's rendering types (camera, light, renderers, meshes, materials, shaders,
// textures, render targets, Graphics and GL), not the engine: nothing is drawn. Values set are kept
// and given back, render targets keep their pixels, and Graphics.Blit is recorded and copies pixels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum TransparencySortMode { Default, Perspective, Orthographic }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, ARGBFloat = 11, RHalf = 15 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float depth;
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public bool hdr;
		public bool useOcclusionCulling = true;
		public DepthTextureMode depthTextureMode;
		public TransparencySortMode transparencySortMode;
		internal Shader m_ReplacementShader;
		bool m_CustomProjection;
		Matrix4x4 m_Projection;

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
		public float aspect
		{
			get { return targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height; }
		}
		int PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Matrix4x4 projectionMatrix
		{
			get { return m_CustomProjection ? m_Projection : BuiltProjection(); }
			set { m_Projection = value; m_CustomProjection = true; }
		}
		public void ResetProjectionMatrix() { m_CustomProjection = false; }
		Matrix4x4 BuiltProjection()
		{
			Matrix4x4 m = new Matrix4x4();
			float n = nearClipPlane, f = farClipPlane;
			if (orthographic)
			{
				m.m00 = 1f / (orthographicSize * aspect);
				m.m11 = 1f / orthographicSize;
				m.m22 = -2f / (f - n);
				m.m23 = -(f + n) / (f - n);
				m.m33 = 1;
			}
			else
			{
				float t = Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
				m.m00 = 1f / (aspect * t);
				m.m11 = 1f / t;
				m.m22 = -(f + n) / (f - n);
				m.m23 = -2f * f * n / (f - n);
				m.m32 = -1;
			}
			return m;
		}
		/// <summary>The camera looks down its -z in view space.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector4 clip = projectionMatrix * (worldToCameraMatrix * new Vector4(p.x, p.y, p.z, 1));
			float depth = Vector3.Dot(p - transform.position, transform.forward);
			return new Vector3((clip.x / clip.w + 1) * 0.5f, (clip.y / clip.w + 1) * 0.5f, depth);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
		}
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float x = pos.x / PixelWidth * 2 - 1, y = pos.y / PixelHeight * 2 - 1;
			Vector3 near = inv.MultiplyPoint(new Vector3(x, y, -1)), far = inv.MultiplyPoint(new Vector3(x, y, 1));
			return new Ray(near, far - near);
		}
		/// <summary>The point under the pixel at the depth pos.z along the camera's forward axis.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 pos)
		{
			Ray ray = ScreenPointToRay(pos);
			Vector3 forward = transform.forward;
			return ray.origin + ray.direction * ((pos.z - Vector3.Dot(ray.origin - transform.position, forward)) / Vector3.Dot(ray.direction, forward));
		}

		/// <summary>No renderer: the target is cleared to the background colour.</summary>
		public void Render() { if (targetTexture != null) targetTexture.Fill(backgroundColor); }
		/// <summary>
		/// Like Render, both overloads only fill the target with the background colour, whatever
		/// clearFlags is set to, and report success; Unity renders the scene into the six faces.
		/// </summary>
		public bool RenderToCubemap(RenderTexture rt) { if (rt != null) rt.Fill(backgroundColor); return true; }
		public bool RenderToCubemap(Cubemap cubemap) { if (cubemap != null) cubemap.Fill(backgroundColor); return true; }
		public void SetReplacementShader(Shader shader, string replacementTag) { m_ReplacementShader = shader; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
		public bool alreadyLightmapped;
	}

	public class Projector : Behaviour { }
	public class Canvas : Behaviour { }
	public sealed class Tree : Component { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		Material[] m_Shared = new Material[0];
		bool m_Instanced;
		internal MaterialPropertyBlock m_Block;

		public Material sharedMaterial
		{
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set { m_Shared = new[] { value }; m_Instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Shared.Clone(); } set { m_Shared = (Material[])value.Clone(); m_Instanced = false; } }
		/// <summary>The renderer's own copies, made on first use.</summary>
		public Material material
		{
			get { MakeInstances(); return sharedMaterial; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { MakeInstances(); return sharedMaterials; }
			set { sharedMaterials = value; m_Instanced = true; }
		}
		void MakeInstances()
		{
			if (m_Instanced) return;
			m_Shared = m_Shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
			m_Instanced = true;
		}
		public bool isVisible
		{
			get
			{
				// Visibility here is one point, the mesh-bounds centre or else the position,
				// inside the main camera's viewport and clip range, and false with no camera
				// tagged MainCamera; Unity counts the renderer visible when its bounds are seen by
				// any camera, the scene view included.
				Camera cam = Camera.main;
				if (!enabled || cam == null || !gameObject.activeInHierarchy) return false;
				MeshFilter mf = GetComponent<MeshFilter>();
				Vector3 p = mf != null && mf.sharedMesh != null ? transform.TransformPoint(mf.sharedMesh.bounds.center) : transform.position;
				Vector3 v = cam.WorldToViewportPoint(p);
				return v.z > cam.nearClipPlane && v.z < cam.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
			}
		}
		public void SetPropertyBlock(MaterialPropertyBlock block) { m_Block = block; }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { if (m_Block != null) dest.Copy(m_Block); }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool m_Instanced;
		/// <summary>The filter's own copy of the mesh, made on first use.</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_Instanced && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); m_Instanced = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; m_Instanced = true; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv1 = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		List<int[]> m_Indices = new List<int[]> { new int[0] };
		List<MeshTopology> m_Topology = new List<MeshTopology> { MeshTopology.Triangles };

		public int[] triangles
		{
			get { return m_Indices.Count > 0 ? (int[])m_Indices[0].Clone() : new int[0]; }
			// The indices are stored without checking them against the vertex count, where Unity
			// refuses triangles that reference vertices out of range.
			set { m_Indices = new List<int[]> { (int[])value.Clone() }; m_Topology = new List<MeshTopology> { MeshTopology.Triangles }; }
		}
		public int subMeshCount
		{
			get { return m_Indices.Count; }
			set
			{
				while (m_Indices.Count < value) { m_Indices.Add(new int[0]); m_Topology.Add(MeshTopology.Triangles); }
				m_Indices.RemoveRange(value, m_Indices.Count - value);
				m_Topology.RemoveRange(value, m_Topology.Count - value);
			}
		}
		public int[] GetIndices(int submesh) { return (int[])m_Indices[submesh].Clone(); }
		public MeshTopology GetTopology(int submesh) { return m_Topology[submesh]; }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			// As the engine does, a submesh past subMeshCount is refused.
			if (submesh >= m_Indices.Count) { Debug.LogError("Mesh.SetIndices: submesh " + submesh + " is out of range"); return; }
			m_Indices[submesh] = (int[])indices.Clone();
			m_Topology[submesh] = topology;
		}
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
		internal Mesh Copy()
		{
			Mesh m = (Mesh)MemberwiseClone();
			m.m_Indices = m_Indices.Select(i => (int[])i.Clone()).ToList();
			m.m_Topology = new List<MeshTopology>(m_Topology);
			return m;
		}
		internal static Mesh MakeCube()
		{
			Mesh m = new Mesh { name = "Cube" };
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			Vector3[] n = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
			foreach (Vector3 f in n)
			{
				Vector3 a = Vector3.Cross(f, Math.Abs(f.y) > 0 ? Vector3.forward : Vector3.up), b = Vector3.Cross(f, a);
				int s = v.Count;
				foreach (Vector3 c in new[] { -a - b, a - b, a + b, -a + b }) v.Add((f + c) * 0.5f);
				t.AddRange(new[] { s, s + 1, s + 2, s, s + 2, s + 3 });
			}
			// Only positions and triangles are set, here and in MakeSphere: normals and uv stay
			// empty, unlike Unity's built-in primitives.
			m.vertices = v.ToArray();
			m.triangles = t.ToArray();
			return m;
		}
		internal static Mesh MakeSphere()
		{
			Mesh m = new Mesh { name = "Sphere" };
			const int rings = 8, segs = 12;
			List<Vector3> v = new List<Vector3>();
			List<int> t = new List<int>();
			for (int i = 0; i <= rings; i++)
				for (int j = 0; j <= segs; j++)
				{
					float th = Mathf.PI * i / rings, ph = 2 * Mathf.PI * j / segs;
					v.Add(new Vector3(Mathf.Sin(th) * Mathf.Cos(ph), Mathf.Cos(th), Mathf.Sin(th) * Mathf.Sin(ph)) * 0.5f);
				}
			for (int i = 0; i < rings; i++)
				for (int j = 0; j < segs; j++)
				{
					int a = i * (segs + 1) + j, b = a + segs + 1;
					t.AddRange(new[] { a, b, a + 1, a + 1, b, b + 1 });
				}
			m.vertices = v.ToArray();
			m.triangles = t.ToArray();
			return m;
		}
	}

	/// <summary>
	/// Find gives a new shader for any name, including one no shader has, where Unity returns null
	/// for a name it cannot find.
	/// </summary>
	public class Shader : Object
	{
		static Dictionary<string, object> s_Globals = new Dictionary<string, object>();
		internal static void Reset() { s_Globals.Clear(); }
		/// <summary>A named placeholder: there are no shader programs.</summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalMatrix(string name, Matrix4x4 m) { s_Globals[name] = m; }
		public static void SetGlobalVector(string name, Vector4 v) { s_Globals[name] = v; }
		public static void SetGlobalColor(string name, Color c) { s_Globals[name] = c; }
		public static void SetGlobalTexture(string name, Texture t) { s_Globals[name] = t; }
		public static Matrix4x4 GetGlobalMatrix(string name) { return Get<Matrix4x4>(name); }
		public static Vector4 GetGlobalVector(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is Color ? (Vector4)(Color)o : Get<Vector4>(name); }
		public static Color GetGlobalColor(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is Vector4 ? (Color)(Vector4)o : Get<Color>(name); }
		public static Texture GetGlobalTexture(string name) { return Get<Texture>(name); }
		static T Get<T>(string name) { object o; return s_Globals.TryGetValue(name, out o) && o is T ? (T)o : default(T); }
	}

	/// <summary>Keeps every value set on it.</summary>
	public class Material : Object
	{
		public Shader shader;
		internal Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_Values = new Dictionary<string, object>(source.m_Values);
		}
		T Get<T>(string name) { object o; return m_Values.TryGetValue(name, out o) && o is T ? (T)o : default(T); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetFloat(string name, float v) { m_Values[name] = v; }
		public float GetFloat(string name) { object o; return m_Values.TryGetValue(name, out o) && o is int ? (int)o : Get<float>(name); }
		public void SetInt(string name, int v) { m_Values[name] = v; }
		public int GetInt(string name) { object o; return m_Values.TryGetValue(name, out o) && o is float ? (int)(float)o : Get<int>(name); }
		public void SetVector(string name, Vector4 v) { m_Values[name] = v; }
		public Vector4 GetVector(string name) { object o; return m_Values.TryGetValue(name, out o) && o is Color ? (Vector4)(Color)o : Get<Vector4>(name); }
		public void SetColor(string name, Color c) { m_Values[name] = c; }
		public Color GetColor(string name) { object o; return m_Values.TryGetValue(name, out o) && o is Vector4 ? (Color)(Vector4)o : Get<Color>(name); }
		public void SetMatrix(string name, Matrix4x4 m) { m_Values[name] = m; }
		public Matrix4x4 GetMatrix(string name) { return Get<Matrix4x4>(name); }
		public void SetTexture(string name, Texture t) { m_Values[name] = t; }
		public Texture GetTexture(string name) { return Get<Texture>(name); }
		public void SetTextureOffset(string name, Vector2 offset) { m_Values[name + "_Offset"] = offset; }
		public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + "_Offset"); }
		public bool SetPass(int pass) { return true; }
	}

	public class MaterialPropertyBlock
	{
		internal Dictionary<string, object> m_Values = new Dictionary<string, object>();
		public void AddTexture(string name, Texture t) { m_Values[name] = t; }
		public void AddVector(string name, Vector4 v) { m_Values[name] = v; }
		public void AddMatrix(string name, Matrix4x4 m) { m_Values[name] = m; }
		public Texture GetTexture(string name) { object o; return m_Values.TryGetValue(name, out o) ? o as Texture : null; }
		public Vector4 GetVector(string name) { object o; return m_Values.TryGetValue(name, out o) && o is Vector4 ? (Vector4)o : Vector4.zero; }
		public Matrix4x4 GetMatrix(string name) { object o; return m_Values.TryGetValue(name, out o) && o is Matrix4x4 ? (Matrix4x4)o : Matrix4x4.zero; }
		internal void Copy(MaterialPropertyBlock from) { m_Values = new Dictionary<string, object>(from.m_Values); }
	}

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public virtual int width { get { return m_Width; } }
		public virtual int height { get { return m_Height; } }
		/// <summary>Pixels, row by row from the bottom; allocated only when a pixel is written.</summary>
		internal Color[] m_Pixels;
		internal Color m_Fill = Color.clear;
		internal void Fill(Color c) { m_Fill = c; m_Pixels = null; }
		internal Color Read(int x, int y)
		{
			// Coordinates always wrap around, whatever wrapMode says, while Unity's GetPixel
			// clamps them when wrapMode is Clamp; for example x = -1 on a width of 4 reads column
			// 3.
			x = ((x % m_Width) + m_Width) % m_Width;
			y = ((y % m_Height) + m_Height) % m_Height;
			return m_Pixels == null ? m_Fill : m_Pixels[y * m_Width + x];
		}
		internal void Write(int x, int y, Color c)
		{
			if (m_Pixels == null) m_Pixels = Enumerable.Repeat(m_Fill, m_Width * m_Height).ToArray();
			x = ((x % m_Width) + m_Width) % m_Width;
			y = ((y % m_Height) + m_Height) % m_Height;
			m_Pixels[y * m_Width + x] = c;
		}
		/// <summary>Nearest-pixel copy of another texture's content.</summary>
		internal void CopyFrom(Texture src)
		{
			if (src.m_Pixels == null) { Fill(src.m_Fill); return; }
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
					Write(x, y, src.Read(x * src.m_Width / m_Width, y * src.m_Height / m_Height));
		}
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_Width = width; m_Height = height; this.format = format; }
		public void SetPixel(int x, int y, Color c) { Write(x, y, c); }
		public Color GetPixel(int x, int y) { return Read(x, y); }
		public void Apply() { }
		/// <summary>Copies from RenderTexture.active into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			// With no active render texture nothing is copied, where Unity reads from the screen;
			// a source rectangle past the target wraps around through Read instead of being
			// refused.
			if (rt == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					Write(destX + x, destY + y, rt.Read((int)source.x + x, (int)source.y + y));
		}
		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[m_Width * m_Height * 4];
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = Read(x, m_Height - 1 - y);
					int i = (y * m_Width + x) * 4;
					data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
				}
			using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(data, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			m_Width = img.Width;
			m_Height = img.Height;
			m_Pixels = new Color[m_Width * m_Height];
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					int i = ((m_Height - 1 - y) * m_Width + x) * 4;
					m_Pixels[y * m_Width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
				}
			return true;
		}
	}

	public class Cubemap : Texture { }

	public struct RenderBuffer
	{
		internal RenderTexture m_Texture;
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public bool useMipMap;
		public bool generateMips = true;
		public bool isCubemap;
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			m_Width = width; m_Height = height; this.depth = depth; this.format = format;
		}
		public bool Create() { return true; }
		public RenderBuffer colorBuffer { get { return new RenderBuffer { m_Texture = this }; } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer { m_Texture = this }; } }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			// Each call makes a new texture, where Unity may hand back one released earlier with
			// matching settings; ReleaseTemporary here only drops it from the list.
			RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
			Graphics.s_Temporaries.Add(rt);
			return rt;
		}
		public static void ReleaseTemporary(RenderTexture rt) { Graphics.s_Temporaries.Remove(rt); }
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public static class LightmapSettings
	{
		static LightmapData[] s_Lightmaps = new LightmapData[0];
		/// <summary>A copy of the array, as the engine gives.</summary>
		public static LightmapData[] lightmaps
		{
			get { return s_Lightmaps.Select(l => new LightmapData { lightmapFar = l.lightmapFar, lightmapNear = l.lightmapNear }).ToArray(); }
			set { s_Lightmaps = value.ToArray(); }
		}
	}

	public static class QualitySettings
	{
		public static float shadowDistance = 150f;
	}

	/// <summary>One Graphics.Blit call: what it was handed.</summary>
	public class BlitRecord
	{
		public Texture source;
		public RenderTexture destination;
		public Material material;
		public int pass;
		/// <summary>The material's values when the blit was made.</summary>
		public Dictionary<string, object> values;
	}

	public static class Graphics
	{
		internal static List<BlitRecord> s_Blits = new List<BlitRecord>();
		internal static List<RenderTexture> s_Temporaries = new List<RenderTexture>();
		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
			s_Blits.Add(new BlitRecord { source = source, destination = dest, material = mat, pass = pass, values = mat == null ? null : new Dictionary<string, object>(mat.m_Values) });
			// With a material the destination's pixels are left as they were, as no shader runs,
			// and a null destination gets nothing; Unity runs the material's pass into the target,
			// or the screen for null. RenderTexture.active is not changed here, while Unity's Blit
			// sets it to the destination.
			if (mat == null && source != null && dest != null) dest.CopyFrom(source);
		}
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
		public static void SetRenderTarget(RenderTexture rt, int mipLevel, CubemapFace face) { RenderTexture.active = rt; }
		public static void SetRenderTarget(RenderBuffer color, RenderBuffer depth) { RenderTexture.active = color.m_Texture; }
		public static void SetRenderTarget(RenderBuffer[] colors, RenderBuffer depth) { RenderTexture.active = colors.Length > 0 ? colors[0].m_Texture : null; }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
	}

	/// <summary>Immediate-mode drawing: nothing is drawn.</summary>
	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void MultiTexCoord2(int unit, float x, float y) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { if (clearColor && RenderTexture.active != null) RenderTexture.active.Fill(backgroundColor); }
		/// <summary>The OpenGL convention is the GPU's here, so the matrix comes back as given.</summary>
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
	}
}

namespace UnityEngine
{
	/// <summary>Editor drawing: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
