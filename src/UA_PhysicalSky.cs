/*
 * Produces three lookup tables for sky shaders, transmittance, irradiance and inscatter, as float
 * render textures and publishes them as global textures. At Start, with CalcStart set, Calculation
 * builds them on the GPU from the atmosphere fields: a first step, then three rounds that feed
 * Irradiance and Inscatter again. Otherwise Load rebuilds them from four channel textures per
 * table through EncodeShader. Every material gets the same parameters from SetAtmosphereParams,
 * including table sizes, so shaders and allocated textures agree on layout.
 */
using UnityEngine;
[ExecuteInEditMode]
public class UA_PhysicalSky : MonoBehaviour
{
		public RenderTexture Transmittance;
		private RenderTexture DeltaE;
		private RenderTexture DeltaSR;
		private RenderTexture DeltaSM;
		private RenderTexture DeltaJ;
		public RenderTexture Irradiance;
		public RenderTexture Inscatter;
		public Shader s_transmittance;
		public Shader s_irradiance1;
		public Shader s_inscatter1;
		public Shader s_CopyIrradiance;
		public Shader s_CopyInscatter1;
		public Shader s_InscatterS;
		public Shader s_irradianceN;
		public Shader s_InscatterN;
		public Shader s_CopyInscatterN;
		public Shader s_Add;
		public Shader EncodeShader;
		public bool CalcStart = false;
		public Texture2D Transmittance_R;
		public Texture2D Transmittance_G;
		public Texture2D Transmittance_B;
		public Texture2D Transmittance_A;
		public Texture2D Inscatter_R;
		public Texture2D Inscatter_G;
		public Texture2D Inscatter_B;
		public Texture2D Inscatter_A;
		public float AverageGroundReflectance = 0.1f;
		public float HM = 1.2f;
		public Vector3 betaR = new Vector3(0.0058f, 0.0135f, 0.0331f);
		public Vector3 betaMSca = new Vector3(0.004f, 0.004f, 0.004f);
		public Vector3 betaMEx = new Vector3(0.00444444f, 0.00444444f, 0.00444444f);
		public float mieG = 0.8f;
		public Texture2D Irradiance_R;
		public Texture2D Irradiance_G;
		public Texture2D Irradiance_B;
		public Texture2D Irradiance_A;
		
		/// <summary>
		/// These sizes are static fields, not constants. They size the textures in Calculation and
		/// Load and are sent to every shader, so any change must come before the tables are made.
		/// </summary>
		public static int TRANSMITTANCE_W = 256;
	
		public static int TRANSMITTANCE_H = 64;
	
		public static int SKY_W = 64;
	
		public static int SKY_H = 16;
	
		public static int RES_R = 32;
		
		public static int RES_MU = 128;
		
		public static int RES_MU_S = 32;
		
		public static int RES_NU = 8;
		
		/// <summary>
		/// Runs passes in a fixed order, each reading tables written earlier; the delta tables live
		/// only inside this method. The inscatter layout is RES_MU_S times RES_NU wide by RES_MU
		/// times RES_R tall, here 32 × 8 = 256 by 128 × 32 = 4096.
		/// </summary>
		public void Calculation(string filepath)
		{
			this.Transmittance = new RenderTexture(TRANSMITTANCE_W, TRANSMITTANCE_H, 0, RenderTextureFormat.ARGBFloat);
			Material transmittanceMat = new Material(this.s_transmittance);
			this.SetAtmosphereParams(transmittanceMat);
			Graphics.Blit(null, this.Transmittance, transmittanceMat, 0);
			this.DeltaE = new RenderTexture(SKY_W, SKY_H, 0, RenderTextureFormat.ARGBFloat);
			Material irradiance1Mat = new Material(this.s_irradiance1);
			this.SetAtmosphereParams(irradiance1Mat);
			irradiance1Mat.SetTexture("transmittanceSampler", this.Transmittance);
			Graphics.Blit(null, this.DeltaE, irradiance1Mat, 0);
			this.DeltaSR = new RenderTexture(RES_MU_S * RES_NU, RES_MU * RES_R, 0, RenderTextureFormat.ARGBFloat);
			this.DeltaSM = new RenderTexture(RES_MU_S * RES_NU, RES_MU * RES_R, 0, RenderTextureFormat.ARGBFloat);
			// Point filtering returns single texels with no blending between neighbours, including
			// neighbours across slice edges in the packed layout.
			this.DeltaSR.filterMode = FilterMode.Point;
			this.DeltaSM.filterMode = FilterMode.Point;
			Material inscatter1Mat = new Material(this.s_inscatter1);
			inscatter1Mat.SetTexture("transmittanceSampler", this.Transmittance);
			this.SetAtmosphereParams(inscatter1Mat);
			// inscatter1 writes DeltaSR and DeltaSM together through two color targets.
			// Graphics.Blit binds a single target, so the local CustomGraphicsBlit draws into the
			// pair set here.
			RenderBuffer[] colorBuffer = new RenderBuffer[2];
			colorBuffer[0] = this.DeltaSR.colorBuffer;
			colorBuffer[1] = this.DeltaSM.colorBuffer;
			Graphics.SetRenderTarget(colorBuffer, this.DeltaSR.depthBuffer);
			this.CustomGraphicsBlit(inscatter1Mat, 0);
			this.Irradiance = new RenderTexture(SKY_W, SKY_H, 0, RenderTextureFormat.ARGBFloat);
			Material copyIrradianceMat = new Material(this.s_CopyIrradiance);
			this.SetAtmosphereParams(copyIrradianceMat);
			// k is 0 for this first copy of DeltaE into Irradiance.
			copyIrradianceMat.SetFloat("k", 0f);
			copyIrradianceMat.SetTexture("deltaESampler", this.DeltaE);
			Graphics.Blit(null, this.Irradiance, copyIrradianceMat, 0);
			this.Inscatter = new RenderTexture(RES_MU_S * RES_NU, RES_MU * RES_R, 0, RenderTextureFormat.ARGBFloat);
			Material copyInscatter1Mat = new Material(this.s_CopyInscatter1);
			this.SetAtmosphereParams(copyInscatter1Mat);
			copyInscatter1Mat.SetTexture("deltaSRSampler", this.DeltaSR);
			copyInscatter1Mat.SetTexture("deltaSMSampler", this.DeltaSM);
			Graphics.Blit(null, this.Inscatter, copyInscatter1Mat, 0);
			this.DeltaJ = new RenderTexture(RES_MU_S * RES_NU, RES_MU * RES_R, 0, RenderTextureFormat.ARGBFloat);
			Material inscatterSMat = new Material(this.s_InscatterS);
			Material irradianceNMat = new Material(this.s_irradianceN);
			Material inscatterNMat = new Material(this.s_InscatterN);
			Material copyInscatterNMat = new Material(this.s_CopyInscatterN);
			Material addMat = new Material(this.s_Add);
			// Three rounds, i = 2, 3 and 4, with first at 1 only when i is 2. Order matters:
			// DeltaJ reads DeltaE, DeltaSR and DeltaSM before DeltaE is overwritten, and DeltaSR
			// is read twice before inscatterN replaces it from DeltaJ. DeltaE then goes to
			// Irradiance through addMat, and DeltaSR to Inscatter through copyInscatterN. DeltaSM
			// is written only before the loop.
			for (int i = 2; i <= 4; i++)
			{
				this.SetAtmosphereParams(inscatterSMat);
				inscatterSMat.SetFloat("first", (i == 2) ? 1f : 0f);
				inscatterSMat.SetTexture("transmittanceSampler", this.Transmittance);
				inscatterSMat.SetTexture("deltaESampler", this.DeltaE);
				inscatterSMat.SetTexture("deltaSRSampler", this.DeltaSR);
				inscatterSMat.SetTexture("deltaSMSampler", this.DeltaSM);
				Graphics.Blit(null, this.DeltaJ, inscatterSMat, 0);
				this.SetAtmosphereParams(irradianceNMat);
				irradianceNMat.SetFloat("first", (i == 2) ? 1f : 0f);
				irradianceNMat.SetTexture("transmittanceSampler", this.Transmittance);
				irradianceNMat.SetTexture("deltaSRSampler", this.DeltaSR);
				irradianceNMat.SetTexture("deltaSMSampler", this.DeltaSM);
				Graphics.Blit(null, this.DeltaE, irradianceNMat, 0);
				this.SetAtmosphereParams(inscatterNMat);
				inscatterNMat.SetTexture("transmittanceSampler", this.Transmittance);
				inscatterNMat.SetTexture("deltaJSampler", this.DeltaJ);
				Graphics.Blit(null, this.DeltaSR, inscatterNMat, 0);
				Graphics.Blit(this.DeltaE, this.Irradiance, addMat, 0);
				this.SetAtmosphereParams(copyInscatterNMat);
				copyInscatterNMat.SetTexture("deltaSSampler", this.DeltaSR);
				Graphics.Blit(null, this.Inscatter, copyInscatterNMat, 0);
			}
			// The intermediate tables and the materials are needed only here.
			foreach (Object o in new Object[] { DeltaE, DeltaSR, DeltaSM, DeltaJ, transmittanceMat, irradiance1Mat, inscatter1Mat, copyIrradianceMat, copyInscatter1Mat, inscatterSMat, irradianceNMat, inscatterNMat, copyInscatterNMat, addMat })
				DestroyImmediate(o);
			
			// Setting the globals here lets sky shaders see the new tables without waiting for
			// Update.
			Shader.SetGlobalTexture("transmittanceSampler", this.Transmittance);
			Shader.SetGlobalTexture("_GInScatter", this.Inscatter);
			Shader.SetGlobalTexture("_GIrradiance", this.Irradiance);
		}

		/// <summary>
		/// Allocates the three tables at their computed sizes and fills each with EncodeShader pass
		/// 1 from its four channel textures, bound as _FloatR to _FloatA; the R texture is also the
		/// blit source. All twelve textures must be assigned.
		/// </summary>
		public void Load()
		{

			var enMat = new Material(EncodeShader);
			
			this.Transmittance = new RenderTexture(TRANSMITTANCE_W, TRANSMITTANCE_H, 0, RenderTextureFormat.ARGBFloat);
			this.Irradiance = new RenderTexture(SKY_W, SKY_H, 0, RenderTextureFormat.ARGBFloat);
			this.Inscatter = new RenderTexture(RES_MU_S * RES_NU, RES_MU * RES_R, 0, RenderTextureFormat.ARGBFloat);
			
			enMat.SetTexture("_FloatR", changeMode(Transmittance_R));
			enMat.SetTexture("_FloatG", changeMode(Transmittance_G));
			enMat.SetTexture("_FloatB", changeMode(Transmittance_B));
			enMat.SetTexture("_FloatA", changeMode(Transmittance_A));
			Graphics.Blit(Transmittance_R, Transmittance, enMat, 1);
			enMat.SetTexture("_FloatR", changeMode(Irradiance_R));
			enMat.SetTexture("_FloatG", changeMode(Irradiance_G));
			enMat.SetTexture("_FloatB", changeMode(Irradiance_B));
			enMat.SetTexture("_FloatA", changeMode(Irradiance_A));
			Graphics.Blit(Irradiance_R, Irradiance, enMat, 1);
			enMat.SetTexture("_FloatR", changeMode(Inscatter_R));
			enMat.SetTexture("_FloatG", changeMode(Inscatter_G));
			enMat.SetTexture("_FloatB", changeMode(Inscatter_B));
			enMat.SetTexture("_FloatA", changeMode(Inscatter_A));
			Graphics.Blit(Inscatter_R, Inscatter, enMat, 1);
		}
		
		
		/// <summary>
		/// Makes each read return one stored texel, with no blending or wrapping at the edges. The
		/// texture passed in is changed in place and returned.
		/// </summary>
		Texture2D changeMode(Texture2D tex)
		{
			tex.filterMode = FilterMode.Point;
			tex.wrapMode = TextureWrapMode.Clamp;
			return tex;
		}
		
		private void Start()
		{
			// Either path allocates new render textures for all three public tables.
			if(CalcStart)
				this.Calculation( null);
			else
				Load();
		}
		
		private void Update()
		{
			// Republished every frame, so the globals follow whatever Calculation or Load last
			// assigned, even if another script sets the same names.
			Shader.SetGlobalTexture("transmittanceSampler", this.Transmittance);
			Shader.SetGlobalTexture("_GInScatter", this.Inscatter);
			Shader.SetGlobalTexture("_GIrradiance", this.Irradiance);
		}
		
		/// <summary>
		/// Every material gets the full set, whether its shader reads it or not. The radii, HR and
		/// the integral sample counts are fixed here; the scattering coefficients, HM, mieG and
		/// ground reflectance come from the inspector fields.
		/// </summary>
		public void SetAtmosphereParams(Material mat)
		{
			mat.SetFloat("Rg", 6360f);
			mat.SetFloat("Rt", 6420f);
			mat.SetFloat("RL", 6421f);
			mat.SetFloat("TRANSMITTANCE_W", TRANSMITTANCE_W);
			mat.SetFloat("TRANSMITTANCE_H", TRANSMITTANCE_H);
			mat.SetFloat("SKY_W", SKY_W);
			mat.SetFloat("SKY_H", SKY_H);
			mat.SetFloat("RES_R", RES_R);
			mat.SetFloat("RES_MU", RES_MU);
			mat.SetFloat("RES_MU_S", RES_MU_S);
			mat.SetFloat("RES_NU", RES_NU);
			mat.SetInt("TRANSMITTANCE_INTEGRAL_SAMPLES", 500);
			mat.SetInt("INSCATTER_INTEGRAL_SAMPLES", 50);
			mat.SetInt("IRRADIANCE_INTEGRAL_SAMPLES", 32);
			mat.SetInt("INSCATTER_SPHERICAL_INTEGRAL_SAMPLES", 16);
			mat.SetFloat("M_PI", Mathf.PI);
			mat.SetFloat("AVERAGE_GROUND_REFLECTANCE", this.AverageGroundReflectance);
			mat.SetFloat("HR", 8f);
			mat.SetVector("betaR", this.betaR);
			mat.SetFloat("HM", this.HM);
			mat.SetVector("betaMSca", this.betaMSca);
			mat.SetVector("betaMEx", this.betaMEx);
			mat.SetFloat("mieG", this.mieG);
		}
		
		/// <summary>
		/// Draws a quad over the whole current render target without binding a target itself, which
		/// the two-target pass in Calculation depends on.
		/// </summary>
		private void CustomGraphicsBlit( Material fxMaterial, int passNr)
		{
			GL.PushMatrix();
			GL.LoadOrtho();
			fxMaterial.SetPass(passNr);
			GL.Begin(GL.QUADS);
			GL.MultiTexCoord2(0, 0f, 0f);
			GL.Vertex3(0f, 0f, 0f);
			GL.MultiTexCoord2(0, 1f, 0f);
			GL.Vertex3(1f, 0f, 0f);
			GL.MultiTexCoord2(0, 1f, 1f);
			GL.Vertex3(1f, 1f, 0f);
			GL.MultiTexCoord2(0, 0f, 1f);
			GL.Vertex3(0f, 1f, 0f);
			GL.End();
			GL.PopMatrix();
		}
}
