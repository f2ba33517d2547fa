// Stand-in for the engine maker's optional image-effect scripts (ImageEffectBase, Tonemapping,
// Vignetting), not those scripts: only the members the project's scripts use.
namespace UnityEngine
{
	[RequireComponent(typeof(Camera))]
	public class ImageEffectBase : MonoBehaviour
	{
		public Shader shader;
		Material m_Material;
		/// <summary>Made from the shader on first use.</summary>
		protected Material material
		{
			get
			{
				if (m_Material == null) m_Material = new Material(shader) { hideFlags = HideFlags.DontSave };
				return m_Material;
			}
		}
	}

	[RequireComponent(typeof(Camera))]
	public class Tonemapping : MonoBehaviour
	{
		public float exposureAdjustment = 1.5f;
		public float middleGrey = 0.4f;
	}

	[RequireComponent(typeof(Camera))]
	public class Vignetting : MonoBehaviour
	{
		public float intensity = 0.375f;
		public float chromaticAberration = 0.2f;
	}
}
