/*
 * Tests the rendering components on a main camera one frame at a time, using what Host records:
 * each blit's pass, source, destination and shader values, plus any temporaries still held. Each
 * test adds components and settings, calls Host.Frame, and then checks the blit list by index. A
 * change to the number or order of an effect's blits therefore shifts the indices these assertions
 * use. Assertions such as an empty list after a frame read Host.Blits as holding only the latest
 * frame's blits. MainCamera and Zone build the objects the tests attach components to.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class RenderTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so Host.Clear runs before every test and keeps
	/// objects and blits from an earlier test out of this one.
	/// </summary>
	public RenderTests() { Host.Clear(); }

	static Camera MainCamera(Vector3 position = default(Vector3))
	{
		Camera cam = Scenes.Make<Camera>("Camera", position);
		// Camera.main finds cameras by this tag, so without it any lookup of the main camera would
		// find none.
		cam.tag = "MainCamera";
		return cam;
	}

	/// <summary>
	/// Returns width and height as an array so Assert.Equal can compare sizes as sequences, e.g. {
	/// 1920, 1080 }.
	/// </summary>
	static int[] Size(Texture t) { return new[] { t.width, t.height }; }

	[Fact]
	public void BloomBlitsDownTheHalvingChainAndBackUpWithLevelWeights()
	{
		UA_BloomEffect bloom = MainCamera().gameObject.AddComponent<UA_BloomEffect>();
		bloom.ToneCurve = AnimationCurve.Linear(0, 0, 2, 2);
		bloom.BlurCount = 4;
		bloom.Quality = 1;
		bloom.BloomIntensity = 0.6f;
		Host.Frame();
		List<BlitRecord> b = Host.Blits;
		// The expected order is one pass-0 blit from the screen source, three pass-1 halvings, two
		// pass-2 blits and one pass-3 blit on the way back up, and a final pass -1 blit whose
		// destination is null.
		Assert.Equal(new[] { 0, 1, 1, 1, 2, 2, 3, -1 }, b.Select(x => x.pass));
		Assert.Equal(new[] { 1920, 1080 }, Size(b[0].source));
		// Each destination is half the previous size with integer division: 1920x1080, 960x540,
		// 480x270, 240x135, then 120x67, because 135 / 2 drops the half.
		Assert.Equal(new[] { new[] { 960, 540 }, new[] { 480, 270 }, new[] { 240, 135 }, new[] { 120, 67 } }, b.Take(4).Select(x => Size(x.destination)));
		Assert.Equal(RenderTextureFormat.ARGBHalf, b[0].destination.format);
		// The first upward blit reads the smallest level (b[3]'s target) and writes into the level
		// above it (b[2]'s target), so the upward chain reuses the downward textures.
		Assert.Same(b[3].destination, b[4].source);
		Assert.Same(b[2].destination, b[4].destination);
		// The three upward blits carry weights 0.25 and 0.5, and the last one carries
		// BloomIntensity 0.6.
		Assert.Equal(new[] { 0.25f, 0.5f, 0.6f }, b.Skip(4).Take(3).Select(x => (float)x.values["_BloomIntensity"]));
		// The last upward blit writes back into the frame's source texture, which the final blit
		// then sends to the screen.
		Assert.Same(b[0].source, b[6].destination);
		Assert.Null(b[7].destination);
		// The curve ends at (2, 2), which gives a maximum of 2, and the shader gets its inverse,
		// 0.5.
		Assert.Equal(0.5f, (float)b[0].values["_InvMaxIntensity"]);
		Texture2D tone = (Texture2D)b[0].values["_TonemapTex"];
		Assert.Equal(0.5f * 2 / 2, tone.GetPixel(8, 0).r, 3);
		// No temporary texture may still be held after the frame, so the effect must release every
		// one it takes within that frame.
		Assert.Empty(Host.Temporaries);

		// Twelve levels from 1920x1080 stop halving at one pixel.
		bloom.BlurCount = 12;
		bloom.Quality = 0;
		Host.Frame();
		Assert.Equal(new[] { 1, 1 }, Size(Host.Blits[11].destination));
		// Every _PixelSize set during the frame must have a finite x, so a level whose size
		// reached zero, with its infinite reciprocal, fails here.
		Assert.All(Host.Blits.Where(x => x.values != null && x.values.ContainsKey("_PixelSize")), x => Assert.True(float.IsFinite(((Vector4)x.values["_PixelSize"]).x)));
	}

	[Fact]
	public void TemporalAASetsTheJitterAndBlendsIntoTheAccumulationBuffer()
	{
		Camera cam = MainCamera();
		UA_TemporalAA taa = cam.gameObject.AddComponent<UA_TemporalAA>();
		UA_CameraProjectionSetting projection = cam.GetComponent<UA_CameraProjectionSetting>();
		Host.Frame();
		List<BlitRecord> b = Host.Blits;
		// The first frame also copies the (missing) old history into the new buffer.
		Assert.Equal(new[] { -1, 2, -1, 3 }, b.Select(x => x.pass));
		Assert.Null(b[0].source);
		// The three destinations in order are the low-resolution buffer, the accumulation buffer,
		// then the previous-frame depth.
		Assert.Same(taa.LowRes, b[1].destination);
		Assert.Same(taa.AccumFrame, b[2].destination);
		Assert.Same(taa.PreviousDepth, b[3].destination);
		Assert.Equal(new[] { 1920, 1080 }, Size(taa.AccumFrame));
		Assert.Equal(RenderTextureFormat.RHalf, taa.PreviousDepth.format);
		Assert.Equal(0.85f, (float)b[3].values["_AccumBlend"]);
		// The test never adds UA_CameraProjectionSetting, yet reads it from the camera and expects
		// 32 jitter samples while TAA is on and 0 once it is off.
		Assert.Equal(32, projection.JitterCount);
		Assert.Empty(Host.Temporaries);

		Matrix4x4 plain = cam.projectionMatrix;
		Host.Frame();
		// The first jitter sample is Halton(1): (1/3, 1/2), mapped to -1..1 over the screen size.
		Assert.Equal((2 / 3f - 1) / 1920, cam.projectionMatrix.m02 - plain.m02, 6);
		// The y offset is zero because Halton y is 1/2, and 2 * 1/2 - 1 = 0.
		Assert.Equal(0, cam.projectionMatrix.m12 - plain.m12, 6);
		RenderTexture accum = taa.AccumFrame;
		taa.enabled = false;
		Assert.Equal(0, projection.JitterCount);
		// Disabling clears the jitter and destroys the buffer at once, with no frame in between.
		// Unity's == reports a destroyed object as null, which Assert.Null would not see.
		Assert.True(accum == null);
		taa.enabled = true;
		Host.Frame();
		Assert.Equal(new[] { 1920, 1080 }, Size(taa.AccumFrame));
	}

	[Fact]
	public void UpscalerRendersTheParentIntoATextureOfRateTimesTheScreen()
	{
		Camera main = MainCamera();
		// The upscaler sits on a child of the main camera and renders that parent.
		UA_Upscaler up = SceneParts.Child(main.gameObject, "Upscaler", Vector3.zero).AddComponent<UA_Upscaler>();
		up.Rate = 0.5f;
		Host.Frame();
		// A rate of 0.5 of the 1920x1080 screen gives 960x540.
		Assert.Equal(new[] { 960, 540 }, Size(main.targetTexture));
		Assert.Equal(RenderTextureFormat.ARGBFloat, main.targetTexture.format);
		// The upscaler's own camera culls everything, so its only output is the single blit of the
		// parent's texture to the screen.
		Assert.Equal(0, up.GetComponent<Camera>().cullingMask);
		Assert.Same(main.targetTexture, Host.Blits.Single().source);
		Assert.Null(Host.Blits.Single().destination);
		RenderTexture before = main.targetTexture;
		up.Rate = 3;
		Host.Frame();
		// At rate 3 the texture becomes 3840x2160, and the frame's first blit copies the old
		// texture into the new one.
		Assert.Equal(new[] { 3840, 2160 }, Size(main.targetTexture));
		Assert.Same(before, Host.Blits[0].source);
		Assert.Same(main.targetTexture, Host.Blits[0].destination);

		// Off, the parent draws to the screen; on again, into the texture; destroyed, the texture goes.
		RenderTexture tex = main.targetTexture;
		up.enabled = false;
		Assert.Null(main.targetTexture);
		up.enabled = true;
		Assert.Same(tex, main.targetTexture);
		// Object.Destroy takes effect at the end of the frame, so the texture is checked only
		// after Host.Frame.
		Object.Destroy(up.gameObject);
		Host.Frame();
		Assert.True(tex == null);
	}

	/// <summary>
	/// Sphere zones are given a radius and a zero box, while the box zone is given a zero radius
	/// and a box size.
	/// </summary>
	static UA_BoxCubemap Zone(Vector3 at, float radius, Vector3 box)
	{
		UA_BoxCubemap zone = Scenes.Make<UA_BoxCubemap>("Zone", at);
		zone.SphereRadius = radius;
		zone.BoxSize = box;
		return zone;
	}

	[Fact]
	public void CubemapZonesAreFoundWeightedAndBatchedFourToAPass()
	{
		Camera cam = MainCamera();
		UA_LocalizedCubemap lc = cam.gameObject.AddComponent<UA_LocalizedCubemap>();
		// Six sphere zones of radius 5 at x = 1 to 6, with the camera at the origin.
		List<UA_BoxCubemap> spheres = Enumerable.Range(1, 6).Select(i => Zone(new Vector3(i, 0, 0), 5, Vector3.zero)).ToList();
		UA_BoxCubemap box = Zone(new Vector3(0, 0, 1), 0, new Vector3(4, 4, 4));
		Material wall = new Material((Shader)null);
		box.RefMaterials = new List<Material> { wall };
		UA_UseBoxCubemap user = Scenes.Make<UA_UseBoxCubemap>("Room");
		user.Cubemap = box;
		MeshRenderer room = user.gameObject.AddComponent<MeshRenderer>();
		Host.Frame();

		Assert.Equal(new[] { 32, 32 }, Size(box.rMap));
		Assert.True(box.rMap.isCubemap);
		Assert.Equal(0.2f, box.transform.localScale.x);
		Assert.NotNull(box.GetComponent<MeshFilter>().sharedMesh);
		Assert.NotEmpty(box.UniqueID);
		// The referenced material gets the zone's cubemap and its CalcMat matrix in slot 0.
		Assert.Same(box.rMap, wall.GetTexture("_Cube0"));
		Assert.Equal(box.CalcMat(), wall.GetMatrix("_WorldToLocal0"));
		MaterialPropertyBlock block = new MaterialPropertyBlock();
		// The renderer on the UA_UseBoxCubemap object gets the same cubemap through a property
		// block.
		room.GetPropertyBlock(block);
		Assert.Same(box.rMap, block.GetTexture("_Cube0"));

		// Five spheres contain the camera (distance under radius + 1): two batches, the second holding
		// the fifth zone and three empty slots. The sixth is drawn as a mesh with its weight.
		Material m = Host.Blits[0].material;
		// The values read belong to the second batch, so slot 0 is the fifth zone at distance 5,
		// expecting 5 / 5 / 10 = 0.1; the sixth zone at distance 6 expects 5 / 6 / 10 ≈ 0.083.
		Assert.Equal(5 / 5f / 10f, m.GetVector("_Weight0").x, 4);
		Assert.Equal(0, m.GetFloat("_Weight1"));
		// An empty slot holds the fifth zone's centre with a radius of 0.001.
		Assert.Equal(new Vector4(5, 0, 0, 0.001f), m.GetVector("_SphereRegion3"));
		Assert.Equal(5 / 6f / 10f, m.GetVector("_Weight").x, 4);
		Assert.Equal(new Vector4(6, 0, 0, 5), m.GetVector("_SphereRegion"));
		// There are five blits: the third writes the 512x512 previous-frame texture, and the
		// fourth carries the screen's pixel size, 1/1920 by 1/1080.
		Assert.Equal(new[] { 4, 1, 1, 1, -1 }, Host.Blits.Select(x => x.pass));
		Assert.Equal(new[] { 512, 512 }, Size(Host.Blits[2].destination));
		Assert.Equal(new Vector4(1 / 1920f, 1 / 1080f, 0, 0), (Vector4)Host.Blits[3].values["_PixelSize"]);
		Assert.Empty(Host.Temporaries);

		// The previous-frame texture goes with the effect and comes back with it.
		RenderTexture previous = Host.Blits[2].destination;
		lc.enabled = false;
		Assert.True(previous == null);
		lc.enabled = true;
		Host.Frame();
		Assert.Equal(new[] { 512, 512 }, Size(Host.Blits[2].destination));
	}

	[Fact]
	public void CubemapRenderClearsAllItsOldChildren()
	{
		MainCamera();
		UA_BoxCubemap zone = Zone(Vector3.zero, 5, Vector3.zero);
		// The six-sided box the zone's prefab hands in.
		zone.SixBox = GameObject.CreatePrimitive(PrimitiveType.Cube);
		Host.Frame();
		// Two extra children are added after the first render, and UpdateRender(0) with a frame
		// must leave exactly one child.
		SceneParts.Child(zone.gameObject, "Old0", Vector3.zero);
		SceneParts.Child(zone.gameObject, "Old1", Vector3.zero);
		zone.UpdateRender(0);
		Host.Frame();
		Assert.Single(zone.GetComponentsInChildren<Transform>().Where(t => t != zone.transform));
		Assert.DoesNotContain("Old1", zone.GetComponentsInChildren<Transform>().Select(t => t.name));
	}

	[Fact]
	public void SkyTablesGetTheirSizesAndTheSkyEffectItsSunDirection()
	{
		UA_PhysicalSky sky = Scenes.Make<UA_PhysicalSky>("Sky");
		// With CalcStart set, the tables are expected to exist after a single frame.
		sky.CalcStart = true;
		Light sun = Scenes.Make<Light>("Sun");
		sun.transform.rotation = Quaternion.Euler(30, 0, 0);
		UA_PhysicalSkyImageEffect effect = MainCamera().gameObject.AddComponent<UA_PhysicalSkyImageEffect>();
		effect.SunLight = sun;
		effect.SyncSkySphereMaterial = new Material((Shader)null);
		Host.Frame();
		Assert.Equal(new[] { 256, 64 }, Size(sky.Transmittance));
		Assert.Equal(new[] { 64, 16 }, Size(sky.Irradiance));
		Assert.Equal(new[] { 256, 4096 }, Size(sky.Inscatter));
		// The in-scatter table is published as a global shader texture.
		Assert.Same(sky.Inscatter, Shader.GetGlobalTexture("_GInScatter"));
		Assert.Equal(6360f, effect.SyncSkySphereMaterial.GetFloat("Rg"));
		// Nineteen table passes, then the effect's two.
		Assert.Equal(21, Host.Blits.Count);
		// The intermediate tables and the materials go once the tables are made.
		Assert.All(Host.Blits.Take(19), x => Assert.True(x.material == null));
		Assert.True(Host.Blits[1].destination == null);
		List<BlitRecord> b = Host.Blits.Skip(19).ToList();
		Assert.Equal(new[] { 0, 1 }, b.Select(x => x.pass));
		// The sky is drawn at half of 1920x1080 with point filtering, and the second pass samples
		// that texture as _SkyTex.
		Assert.Equal(new[] { 960, 540 }, Size(b[0].destination));
		Assert.Equal(FilterMode.Point, b[0].destination.filterMode);
		// _SunDir is the sun's forward vector reversed, pointing toward the light.
		Assert.Equal((Vector4)(-sun.transform.forward), (Vector4)b[1].values["_SunDir"]);
		Assert.Same(b[0].destination, b[1].values["_SkyTex"]);
	}

	[Fact]
	public void ShadowCastersComeAndGoWithTheirSwitchesAndTheirRateFollowsHeight()
	{
		Camera cam = MainCamera(new Vector3(0, 250, 0));
		UA_TransparentShadow shadows = Scenes.Make<UA_TransparentShadow>("Sun");
		shadows.gameObject.AddComponent<UA_SunLight>();
		shadows.TargetCamera = cam;
		shadows.EnableCastTransparentShadow = true;
		shadows.EnableDistantShadowmap = true;
		Texture2D near = new Texture2D(1, 1), far = new Texture2D(1, 1);
		LightmapSettings.lightmaps = new[] { new LightmapData { lightmapNear = near, lightmapFar = far } };
		Host.Frame();
		Assert.Same(near, LightmapSettings.lightmaps[0].lightmapFar);
		// With both switches on there are two UA_ShadowCaster children, the transparent one first.
		Assert.Equal(new[] { "Transparent_ShadowCaster", "FarShadowCaster" }, shadows.GetComponentsInChildren<UA_ShadowCaster>().Select(c => c.name));
		UA_ShadowParameterControl control = shadows.distant.gameObject.AddComponent<UA_ShadowParameterControl>();
		Host.Frame();

		Assert.Equal(RenderTextureFormat.ARGBHalf, shadows.caster.RT.format);
		Assert.Equal(RenderTextureFormat.RHalf, shadows.distant.RT.format);
		Assert.Same(shadows.caster.RT, Shader.GetGlobalTexture("_TransparentShadow"));
		Assert.NotEqual(Matrix4x4.zero, Shader.GetGlobalMatrix("_FarShadowMatrix"));
		Assert.Equal(Matrix4x4.zero, Shader.GetGlobalMatrix("_NearShadowMatrix"));
		Assert.False(shadows.caster.GetComponent<Camera>().enabled);
		// Height 250 between 0 and 500 maps the rate halfway from 3 to 10.
		Assert.Equal(6.5f, shadows.distant.ShadowDistanceRate, 3);
		Assert.Equal(1, shadows.caster.ShadowDistanceRate);

		// A new resolution drops the old map.
		RenderTexture distantMap = shadows.distant.RT;
		shadows.distant.Resolution = 1024;
		Host.Run(0.5f);
		// Within half a second of frames the old map is destroyed and a 1024-wide one takes its
		// place.
		Assert.True(distantMap == null);
		Assert.Equal(1024, shadows.distant.RT.width);
		shadows.TargetCamera = null;
		Host.Frame();

		RenderTexture casterMap = shadows.caster.RT;
		// Turning transparent shadows off destroys their map, nulls the caster field, leaves only
		// the distant caster and zeroes the transparent shadow matrix.
		shadows.EnableCastTransparentShadow = false;
		Host.Frame();
		Assert.True(casterMap == null);
		Assert.Null(shadows.caster);
		Assert.Single(shadows.GetComponentsInChildren<UA_ShadowCaster>());
		Assert.Equal(Matrix4x4.zero, Shader.GetGlobalMatrix("_TransparentShadowMatrix"));
	}

	[Fact]
	public void DepthOfFieldSettingsFromCameraFunctions()
	{
		UA_CameraFunc func = MainCamera().gameObject.AddComponent<UA_CameraFunc>();
		UA_DepthOfField dof = func.gameObject.AddComponent<UA_DepthOfField>();
		// The effect starts disabled, so the first frame has no blits.
		dof.enabled = false;
		Host.Frame();
		Assert.Empty(Host.Blits);
		// After these calls one blit runs although the test only disabled the effect: aperture 2.8
		// passes through, and the count of 6.7 reaches the shader as 6.
		func.SetDof_Aperture(2.8f);
		func.SetDof_ApertureCount(6.7f);
		Host.Frame();
		BlitRecord blit = Assert.Single(Host.Blits);
		Assert.Equal(2.8f, (float)blit.values["_ApartureDiameter"]);
		Assert.Equal(6f, (float)blit.values["_ApartureCount"]);
		// An aperture of 0 gives a frame with no blits again.
		func.SetDof_Aperture(0);
		Host.Frame();
		Assert.Empty(Host.Blits);
	}
}
