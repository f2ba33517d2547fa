/*
 * Renders a multi-level bloom as a full-screen image effect by driving four passes of the
 * inherited material. Each frame it bakes the tone curve into a 16-pixel lookup texture and
 * extracts the source into the largest of BlurCount temporary targets. It then downsamples level
 * by level, blends the levels back up as far as the second one, and blends that onto the source
 * before copying it to the destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UA_BloomEffect : ImageEffectBase {
	
	[RangeAttribute(0.0f,1.0f)]
	public float BloomIntensity = 1.0f;
	public AnimationCurve ToneCurve;
	
	[RangeAttribute(0.0f,5.0f)]
	public int Quality = 0; 
	
	[RangeAttribute(2,12)]		
	public int BlurCount = 8;

	[HideInInspector]
	public float BlurSize = 1.0f;

	Texture2D TonemapTex;
	
	void CreateTonemapTex()
	{
		if(TonemapTex == null)
		{
			TonemapTex = new Texture2D(16, 1, TextureFormat.RGB24, false);
		}

		if(Time.frameCount % 1 == 0)
		{
			for(int i = 0; i < 16; i++)
			{
				// Samples the curve at 16 even steps over zero to the key count: with 4 keys, i =
				// 8 gives x = 2, and y is scaled by 1/4 to match _InvMaxIntensity.
				float x = ToneCurve.length * (i / 16.0f);
				float y = ToneCurve.Evaluate(x) / ToneCurve.length;
				TonemapTex.SetPixel(i, 1, new Color(y, 0, 0));
			}

			TonemapTex.Apply();
		}
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		CreateTonemapTex();

		RenderTexture[] blooms = new RenderTexture[BlurCount];

		material.SetFloat ("_BlurSize",BlurSize);
		
		// Quality halves the start size per step, e.g. width 1920 at Quality 2 gives 480. Each
		// later level halves it again, down to 1 pixel for a high BlurCount.
		int wdt = Screen.width/(int)Mathf.Pow(2.0f,Quality);
		int hgt = Screen.height/(int)Mathf.Pow(2.0f,Quality);

		
		for(int i = 0; i < BlurCount; i++)
		{
			blooms[i] = RenderTexture.GetTemporary(wdt,hgt,0,RenderTextureFormat.ARGBHalf);	
			
			wdt = Mathf.Max(wdt / 2, 1);
			hgt = Mathf.Max(hgt / 2, 1);
		}

		material.SetFloat("_InvMaxIntensity", 1.0f / ToneCurve.length);
		material.SetTexture("_TonemapTex", TonemapTex);
		
		Graphics.Blit(source, blooms[0], material,0);

		for(int i = 1; i < BlurCount; i++)
		{
			material.SetVector("_PixelSize", new Vector2(1.0f / blooms[i-1].width,1.0f / blooms[i-1].height));
			Graphics.Blit(blooms[i-1],blooms[i], material,1);
		}
		
		// The upward blend stops at blooms[1], which then feeds the final pass, so blooms[0] is
		// never written after extraction.
		for(int i = BlurCount-1; i > 1; i--)
		{
			material.SetVector("_PixelSize", new Vector2(1.0f / blooms[i].width,1.0f / blooms[i].height));

			// Smaller levels weigh less: with BlurCount 8, level 7 blends in at 0.125 and level 2
			// at 0.75.
			material.SetFloat("_BloomIntensity",1.0f - (float)i / BlurCount );
			Graphics.Blit(blooms[i],blooms[i-1], material,2);
		}

		material.SetFloat("_BloomIntensity",BloomIntensity);
		material.SetVector("_PixelSize", new Vector2(1.0f / blooms[1].width,1.0f / blooms[1].height));
		Graphics.Blit(blooms[1],source, material,3);

		Graphics.Blit(source, destination);
		
		for(int i = 0; i < BlurCount; i++)
		{
			RenderTexture.ReleaseTemporary(blooms[i]);	
		}
	}
}
