/*
 * Renders the parent camera into an offscreen texture sized as Rate times the screen, and this
 * camera, which draws no objects itself, copies that texture to its own output every frame. A
 * change to Rate is clamped and applied when the next image is rendered, copying the old picture
 * into the new texture. Disabling this component returns the parent camera to drawing on the
 * screen, and enabling it again hands the texture back.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UA_Upscaler : MonoBehaviour {
	Camera MainCam;
	RenderTexture tex;
	public float Rate=1.0f;
	float OldRate=1.0f;
	void Start() {
		MainCam = transform.parent.camera;
		if (transform.parent.GetComponent<UA_3DUISystem> () != null) {
			transform.parent.GetComponent<UA_3DUISystem>().enabled=false;
		}



		tex = new RenderTexture ((int)(Screen.width * Rate), (int)(Screen.height * Rate), 24, RenderTextureFormat.ARGBFloat);
		MainCam = transform.parent.GetComponent<Camera>();
		MainCam.targetTexture = tex;
		
		camera.targetTexture = null;
		camera.cullingMask = 0;
		camera.clearFlags = CameraClearFlags.Nothing;
		OldRate = Rate;
	}
	
	void CreateTex() {
		// Rate stays between 0.1 and 2; for example, 1920x1080 at 0.5 gives a 960x540 texture.
		Rate = Mathf.Clamp (Rate, 0.1f, 2f);
		if (OldRate == Rate) {
			return;
		}

		RenderTexture newTex = new RenderTexture ((int)(Screen.width * Rate), (int)(Screen.height * Rate), 24, RenderTextureFormat.ARGBFloat);
		Graphics.Blit (tex, newTex);
		if (tex != null) {
			DestroyImmediate ( tex );
		}
		tex = newTex;

		OldRate = Rate;
		MainCam.targetTexture=tex;
	}
	
	void OnEnable() {
		// Start sets the parent's target the first time; a re-enabled upscaler takes it again.
		if (MainCam != null) MainCam.targetTexture = tex;
	}

	void OnDisable() {
		// The parent draws to the screen again while this camera does not show its texture.
		if (MainCam != null) MainCam.targetTexture = null;
	}

	void OnDestroy() {
		if (tex != null) DestroyImmediate ( tex );
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination){
		
		
		CreateTex ();
		Graphics.Blit (tex, destination);
	}
}
