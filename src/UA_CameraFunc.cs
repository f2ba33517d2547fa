/*
 * Bundles camera controls for UI callbacks: screenshots with a pose file, lens settings forwarded
 * to UA_CameraProjectionSetting, and parameters of image-effect components on the same object.
 * Screenshot starts a frame countdown that Update runs down, with every Canvas hidden until two
 * frames after the capture. Each setter looks up its component on every call and does nothing if
 * the component is absent.
 */
using UnityEngine;
using System;
using System.IO;

[RequireComponent(typeof(UA_CameraProjectionSetting))]
[RequireComponent(typeof(Camera))]

// カメラの機能をまとめたクラス［試作版］
public class UA_CameraFunc : MonoBehaviour
{
    /// <summary>
    /// Frame countdown. Starting at -9999 and only counting down keeps both checks in Update from
    /// matching until Screenshot sets it to 5.
    /// </summary>
    private int CaptureScreenshot = -9999;
    private int CaptureSize = 1;

    void Update()
    {
        // The value is compared before the decrement. From 5, the capture happens on the sixth
        // Update and leaves -1; the value reaches -3 two Updates later, when the canvases come
        // back.
        if (CaptureScreenshot-- == 0)
        {
            // fileを作る。"yyyyMMdd_HHmmss"の部分は撮影された時の日時に置き換わります。 
            string file = Application.dataPath + "/ScreenShot/" + "Screenshot" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";

            // The ScreenShot folder under Application.dataPath is created on first use.
            string folder = Path.GetDirectoryName(file);
            if( !Directory.Exists(folder) )
            {
                Directory.CreateDirectory(folder);
            }

            // ScreenShotを撮る。保存先にfileを指定する。
            Application.CaptureScreenshot(file, CaptureSize);

			// The pose sits beside the image with the same name and a .txt extension: position on
			// the first line, Euler angles in degrees on the second, in the invariant culture.
			FileInfo Finfo = new FileInfo( file.Replace(@".png",".txt") );
			using(StreamWriter sw = new StreamWriter(Finfo.FullName,false)){
				Vector3 P = transform.position;
				Vector3 R = transform.rotation.eulerAngles;
				sw.WriteLine( string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", P.x, P.y, P.z ) );
				sw.WriteLine( string.Format( System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", R.x, R.y, R.z ) );
			}

        
        }
        if (CaptureScreenshot == -3)
        {
            ShowGUI(true);
        }
    }
    
    /// <summary>
    /// Clears the whole local rotation, not only one axis.
    /// </summary>
    public void ResetPitch()
    {
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// SuperSize multiplies the resolution, so 2 on a 1920×1080 screen gives 3840×2160. The
    /// canvases are hidden right away, before the countdown runs.
    /// </summary>
    public void Screenshot(int SuperSize)
    {
        CaptureScreenshot = 5;
        CaptureSize = SuperSize;
        ShowGUI(false);
    }

    public void SetCameraFov(float f)
    {
        UA_CameraProjectionSetting projection = this.GetComponent<UA_CameraProjectionSetting>();
        if (projection != null)
        {
            projection.SetFovMM( f);
        }
    }

    public void SetCameraVShift(float f)
    {
        UA_CameraProjectionSetting projection = this.GetComponent<UA_CameraProjectionSetting>();
        if (projection != null)
        {
            projection.SetVerticalShift(f);
        }
    }

    public void SetCameraHShift(float f)
    {
        UA_CameraProjectionSetting projection = this.GetComponent<UA_CameraProjectionSetting>();
        if (projection != null)
        {
            projection.SetHorizontalShift(f);
        }
    }

    public void SetTonemapExposure(float f)
    {
        Tonemapping ToneMap = this.GetComponent<Tonemapping>();
        if (ToneMap != null)
        {
            ToneMap.exposureAdjustment = f;
        }
    }

    public void SetVignettingIntensity(float f)
    {
        Vignetting vignetting = this.GetComponent<Vignetting>();
        if(vignetting != null )
        {
            vignetting.intensity = f;
        }
    }

    
    public void SetVignettingChromaticAberration(float f)
    {
        Vignetting vignetting = this.GetComponent<Vignetting>();
        if(vignetting != null )
        {
            vignetting.chromaticAberration = f;
        }
    }
    
    public void SetBloomIntensity(float f)
    {
        UA_BloomEffect bloom = this.GetComponent<UA_BloomEffect>();
        if(bloom != null )
        {
            bloom.BloomIntensity = f;
        }
    }
    
    public void SetDof_Aperture(float f)
    {
        UA_DepthOfField dof = this.GetComponent<UA_DepthOfField>();
        if(dof != null )
        {
            dof.ApartureDiameter = f;
            // An aperture of exactly zero disables the depth-of-field component; any other value
            // enables it.
            if( f == 0f )
            {
                dof.enabled = false;
            }
            else
            {
                dof.enabled = true;
            }
        }
    }
    
    public void SetDof_ApertureCount(float f)
    {
        UA_DepthOfField dof = this.GetComponent<UA_DepthOfField>();
        if(dof != null )
        {
            // The float is truncated toward zero, so 5.9 gives 5.
            dof.ApartureCount = (int)f;
        }
    }
    
    /// <summary>
    /// Sets enabled on each Canvas component found; their GameObjects stay active.
    /// </summary>
    void ShowGUI(bool b)
    {
	    foreach( Canvas c in GameObject.FindObjectsOfType<Canvas>() )
	    {
	        c.enabled = b;
	    }
    }
}
