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
		
		public static int TRANSMITTANCE_W = 256;
	
		public static int TRANSMITTANCE_H = 64;
	
		public static int SKY_W = 64;
	
		public static int SKY_H = 16;
	
		public static int RES_R = 32;
		
		public static int RES_MU = 128;
		
		public static int RES_MU_S = 32;
		
		public static int RES_NU = 8;
		
		/// <summary>
		/// Computes the lookup tables with multiple scattering. Transmittance and single scattering
		/// come first, then orders 2 to 4 each add into Irradiance and Inscatter. The filepath
		/// argument is not used.
		/// </summary>
		public void Calculation(string filepath)
		{
			this.Transmittance = new RenderTexture(UA_PhysicalSky.TRANSMITTANCE_W, UA_PhysicalSky.TRANSMITTANCE_H, 0, RenderTextureFormat.ARGBFloat);
			Material material = new Material(this.s_transmittance);
			this.SetAtmosphereParams(material);
			Graphics.Blit(null, this.Transmittance, material, 0);
			this.DeltaE = new RenderTexture(UA_PhysicalSky.SKY_W, UA_PhysicalSky.SKY_H, 0, RenderTextureFormat.ARGBFloat);
			Material material2 = new Material(this.s_irradiance1);
			this.SetAtmosphereParams(material2);
			material2.SetTexture("transmittanceSampler", this.Transmittance);
			Graphics.Blit(null, this.DeltaE, material2, 0);
			// 4D tables packed into 2D: width is RES_MU_S*RES_NU = 256 and height is RES_MU*RES_R
			// = 4096.
			this.DeltaSR = new RenderTexture(UA_PhysicalSky.RES_MU_S * UA_PhysicalSky.RES_NU, UA_PhysicalSky.RES_MU * UA_PhysicalSky.RES_R, 0, RenderTextureFormat.ARGBFloat);
			this.DeltaSM = new RenderTexture(UA_PhysicalSky.RES_MU_S * UA_PhysicalSky.RES_NU, UA_PhysicalSky.RES_MU * UA_PhysicalSky.RES_R, 0, RenderTextureFormat.ARGBFloat);
			// Point filtering stops bilinear reads from blending across neighbouring packed
			// slices.
			this.DeltaSR.filterMode = FilterMode.Point;
			this.DeltaSM.filterMode = FilterMode.Point;
			Material material3 = new Material(this.s_inscatter1);
			material3.SetTexture("transmittanceSampler", this.Transmittance);
			this.SetAtmosphereParams(material3);
			// The single-scattering pass writes Rayleigh and Mie in one draw through two render
			// targets, so it uses the GL quad rather than Graphics.Blit.
			RenderBuffer[] colorBuffer = new RenderBuffer[2];
			colorBuffer[0] = this.DeltaSR.colorBuffer;
			colorBuffer[1] = this.DeltaSM.colorBuffer;
			Graphics.SetRenderTarget(colorBuffer, this.DeltaSR.depthBuffer);
			this.CustomGraphicsBlit(material3, 0);
			this.Irradiance = new RenderTexture(UA_PhysicalSky.SKY_W, UA_PhysicalSky.SKY_H, 0, RenderTextureFormat.ARGBFloat);
			Material material4 = new Material(this.s_CopyIrradiance);
			this.SetAtmosphereParams(material4);
			material4.SetFloat("k", 0f);
			material4.SetTexture("deltaESampler", this.DeltaE);
			Graphics.Blit(null, this.Irradiance, material4, 0);
			this.Inscatter = new RenderTexture(UA_PhysicalSky.RES_MU_S * UA_PhysicalSky.RES_NU, UA_PhysicalSky.RES_MU * UA_PhysicalSky.RES_R, 0, RenderTextureFormat.ARGBFloat);
			Material material5 = new Material(this.s_CopyInscatter1);
			this.SetAtmosphereParams(material5);
			material5.SetTexture("deltaSRSampler", this.DeltaSR);
			material5.SetTexture("deltaSMSampler", this.DeltaSM);
			Graphics.Blit(null, this.Inscatter, material5, 0);
			this.DeltaJ = new RenderTexture(UA_PhysicalSky.RES_MU_S * UA_PhysicalSky.RES_NU, UA_PhysicalSky.RES_MU * UA_PhysicalSky.RES_R, 0, RenderTextureFormat.ARGBFloat);
			Material material6 = new Material(this.s_InscatterS);
			Material material7 = new Material(this.s_irradianceN);
			Material material8 = new Material(this.s_InscatterN);
			Material material9 = new Material(this.s_CopyInscatterN);
			Material material10 = new Material(this.s_Add);
			for (int i = 2; i <= 4; i++)
			{
				this.SetAtmosphereParams(material6);
				// On the first iteration these passes read single scattering from the separate
				// Rayleigh and Mie tables. Later orders read the combined result left in DeltaSR.
				material6.SetFloat("first", (i == 2) ? 1f : 0f);
				material6.SetTexture("transmittanceSampler", this.Transmittance);
				material6.SetTexture("deltaESampler", this.DeltaE);
				material6.SetTexture("deltaSRSampler", this.DeltaSR);
				material6.SetTexture("deltaSMSampler", this.DeltaSM);
				Graphics.Blit(null, this.DeltaJ, material6, 0);
				this.SetAtmosphereParams(material7);
				material7.SetFloat("first", (i == 2) ? 1f : 0f);
				material7.SetTexture("transmittanceSampler", this.Transmittance);
				material7.SetTexture("deltaSRSampler", this.DeltaSR);
				material7.SetTexture("deltaSMSampler", this.DeltaSM);
				Graphics.Blit(null, this.DeltaE, material7, 0);
				this.SetAtmosphereParams(material8);
				material8.SetTexture("transmittanceSampler", this.Transmittance);
				material8.SetTexture("deltaJSampler", this.DeltaJ);
				// DeltaSR is overwritten with the current order. It must come after the DeltaJ and
				// DeltaE passes above, which still read the previous order.
				Graphics.Blit(null, this.DeltaSR, material8, 0);
				// Sums this order's ground irradiance into Irradiance.
				Graphics.Blit(this.DeltaE, this.Irradiance, material10, 0);
				this.SetAtmosphereParams(material9);
				material9.SetTexture("deltaSSampler", this.DeltaSR);
				Graphics.Blit(null, this.Inscatter, material9, 0);
			}
			// The intermediate tables and the materials are needed only here.
			foreach (Object o in new Object[] { DeltaE, DeltaSR, DeltaSM, DeltaJ, material, material2, material3, material4, material5, material6, material7, material8, material9, material10 })
				DestroyImmediate(o);
			
			Shader.SetGlobalTexture("transmittanceSampler", this.Transmittance);
			Shader.SetGlobalTexture("_GInScatter", this.Inscatter);
			Shader.SetGlobalTexture("_GIrradiance", this.Irradiance);
		}

		/// <summary>
		/// Builds the float tables from four textures per table, one per channel. Point filtering
		/// and clamp are set first so texels are read exactly and never wrap.
		/// </summary>
		public void Load()
		{

			var enMat = new Material(EncodeShader);
			
			this.Transmittance = new RenderTexture(UA_PhysicalSky.TRANSMITTANCE_W, UA_PhysicalSky.TRANSMITTANCE_H, 0, RenderTextureFormat.ARGBFloat);
			this.Irradiance = new RenderTexture(UA_PhysicalSky.SKY_W, UA_PhysicalSky.SKY_H, 0, RenderTextureFormat.ARGBFloat);
			this.Inscatter = new RenderTexture(UA_PhysicalSky.RES_MU_S * UA_PhysicalSky.RES_NU, UA_PhysicalSky.RES_MU * UA_PhysicalSky.RES_R, 0, RenderTextureFormat.ARGBFloat);
			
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
		
		
		Texture2D changeMode(Texture2D tex)
		{
			tex.filterMode = FilterMode.Point;
			tex.wrapMode = TextureWrapMode.Clamp;
			return tex;
		}
		
		private void Start()
		{
			if(CalcStart)
				this.Calculation( null);
			else
				Load();
		}
		
		private void Update()
		{
			// Set again every frame so the shaders keep finding these textures.
			Shader.SetGlobalTexture("transmittanceSampler", this.Transmittance);
			Shader.SetGlobalTexture("_GInScatter", this.Inscatter);
			Shader.SetGlobalTexture("_GIrradiance", this.Irradiance);
		}
		
		public void SetAtmosphereParams(Material mat)
		{
			// Ground radius, top of atmosphere and an outer limit, in the same units as HR = 8 and
			// HM.
			mat.SetFloat("Rg", 6360f);
			mat.SetFloat("Rt", 6420f);
			mat.SetFloat("RL", 6421f);
			mat.SetFloat("TRANSMITTANCE_W", (float)UA_PhysicalSky.TRANSMITTANCE_W);
			mat.SetFloat("TRANSMITTANCE_H", (float)UA_PhysicalSky.TRANSMITTANCE_H);
			mat.SetFloat("SKY_W", (float)UA_PhysicalSky.SKY_W);
			mat.SetFloat("SKY_H", (float)UA_PhysicalSky.SKY_H);
			mat.SetFloat("RES_R", (float)UA_PhysicalSky.RES_R);
			mat.SetFloat("RES_MU", (float)UA_PhysicalSky.RES_MU);
			mat.SetFloat("RES_MU_S", (float)UA_PhysicalSky.RES_MU_S);
			mat.SetFloat("RES_NU", (float)UA_PhysicalSky.RES_NU);
			mat.SetInt("TRANSMITTANCE_INTEGRAL_SAMPLES", 500);
			mat.SetInt("INSCATTER_INTEGRAL_SAMPLES", 50);
			mat.SetInt("IRRADIANCE_INTEGRAL_SAMPLES", 32);
			mat.SetInt("INSCATTER_SPHERICAL_INTEGRAL_SAMPLES", 16);
			mat.SetFloat("M_PI", 3.14159274f);
			mat.SetFloat("AVERAGE_GROUND_REFLECTANCE", this.AverageGroundReflectance);
			mat.SetFloat("HR", 8f);
			mat.SetVector("betaR", this.betaR);
			mat.SetFloat("HM", this.HM);
			mat.SetVector("betaMSca", this.betaMSca);
			mat.SetVector("betaMEx", this.betaMEx);
			mat.SetFloat("mieG", this.mieG);
		}
		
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
