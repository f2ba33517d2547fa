/*
 * Captures one mesh object to a PNG: an orthographic camera renders it against a pure red
 * background into a 512x512 RenderTexture, pure red pixels are made transparent, colours are
 * spread into the transparent edge by four Dilate passes, and the result is written to disk.
 * Render is the entry point and needs Start to have created rt. Update keeps resetting the clear
 * colour and orthographic mode that the keying step depends on.
 */
using UnityEngine;
using System;
using System.IO;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UA_TreeCaptureCamera : MonoBehaviour {

	public RenderTexture rt;
	
	// Use this for initialization
	void Start () {
		
		// Render and Dilate both take their sizes from this texture.
		rt = new RenderTexture(512,512,24,RenderTextureFormat.ARGB32);
		camera.targetTexture = rt;
		
	}
	
	// Update is called once per frame
	void Update () {
		// Exact red is the key colour that Render turns transparent.
		camera.clearFlags = CameraClearFlags.SolidColor;
		camera.backgroundColor = Color.red;
		camera.orthographic = true;
	}
	
	/// <summary>
	/// Dilate the specified tex and xReverse.
	/// </summary>
	/// <param name='tex'>
	/// Tex.
	/// </param>
	/// <param name='xReverse'>
	/// X reverse.
	/// </param>
	public void Dilate(Texture2D tex , bool xReverse)
	{
		// The one-pixel border is skipped so the 3x3 neighbour reads stay inside the image; the
		// reverse sweep runs from width-2 down to 1.
		int xstart = 1;
		int xend = rt.width - 1;
		int loopstep = 1;
		
		if( xReverse )
		{
			xstart = rt.width - 2;
			xend = 0;
			loopstep = -1;
		}
		
		for( int i = xstart; i != xend ; i += loopstep)
		{
			for( int j = 1 ; j < rt.height - 1 ; j ++)
			{
				// Writes are made in place and filled pixels get alpha 0.1, so they count as
				// neighbours later in the same sweep; the forward and reverse passes spread colour
				// in both directions.
				Color targetpixel = tex.GetPixel(i,j);
				
				// If your want to dilate transparent pixel, please rewrite this.
				//--------------------
				if(targetpixel.a == 0.0f)
				{
					// CheckArround Pixel
					int count = 0;
					Vector3 sum = Vector3.zero;
					for( int k = -1 ; k < 2 ; k ++)
					{
						for( int l = -1 ; l < 2 ; l ++)
						{
							Color neighbour = tex.GetPixel(i + k , j + l);
							if( neighbour.a != 0.0f)
							{
								sum.x += neighbour.r;
								sum.y += neighbour.g;
								sum.z += neighbour.b;
								count ++;
							}
						}
					}
					
					// Averages only the opaque neighbours: two with red 0.2 and 0.4 give 0.3.
					if( count != 0)
					{
						sum.x /= count;
						sum.y /= count;
						sum.z /= count;
						
						tex.SetPixel(i,j, new Color(sum.x,sum.y,sum.z,0.1f));
					}
				}
				//--------------------
			}
		}
	}
	
	/// <summary>
	/// Sets the camera position.
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	private void SetCameraPosition( Transform obj , bool front)
	{
		MeshFilter mf = obj.GetComponent<MeshFilter>();
		
		Bounds bnds = mf.sharedMesh.bounds;
		
		// Half the largest mesh-bounds side, scaled by localScale.y, is used as the orthographic
		// half-height.
		float length = Mathf.Max(bnds.size.x , Mathf.Max( bnds.size.y , bnds.size.z )) * obj.localScale.y * 0.5f;
		Vector3 center = Vector3.zero;
		
		if(front)
		{
			// Raising the camera by length makes the view span from the object's position up to
			// 2*length above it, seen from 20 units back along -z.
			center.y = length;
			center.x = 0;
			center.z = 0;
			transform.position = obj.position + center - (Vector3.forward * 20.0f) ;
			
			camera.orthographicSize = length;
			transform.rotation = Quaternion.identity;
		}
		else
		{
			// Top view: 20 units above, looking straight down.
			transform.position = obj.position + Vector3.up * 20.0f;
			
			camera.orthographicSize = length;
			transform.rotation = Quaternion.LookRotation(-Vector3.up);
		}
	}
	
	/// <summary>
	/// Renders the object and saves it as a PNG file.
	/// </summary>
	public void Render( Transform obj , string ImageFile , bool front )
	{
		SetCameraPosition(obj,front);
		
		camera.Render();
		
		RenderTexture.active = rt;
		
		Texture2D capture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
		capture.ReadPixels(new Rect(0, 0, rt.width, rt.height),0,0);

		
		for(int i = 0 ; i < rt.width ; i++)
		{
			for(int j = 0 ; j < rt.height ; j ++)
			{
				Color pixel = capture.GetPixel(i,j);
				
				// Only an exact (1,0,0) pixel becomes transparent, with colour (0.5,1,0.5); every
				// other pixel is forced opaque.
				if(pixel.r == 1)
				{
					if(pixel.g == 0)
					{
						if( pixel.b == 0)
						{
							pixel.r = 0.5f;
							pixel.g = 1.0f;
							pixel.b = 0.5f;
							pixel.a = 0;
						}
						else
						{
							pixel.a = 1;
						}
					}
					else
					{
						pixel.a = 1;
					}
				}
				else
				{
					pixel.a = 1;
				}
				capture.SetPixel(i,j, pixel);
			}
		}
		
		Dilate(capture, false);
		Dilate(capture, true);
		
		Dilate(capture, false);
		Dilate(capture, true);
		
		
		capture.Apply();
		
		// FileMode.Create overwrites any existing file at this path.
		FileStream stream = new FileStream(ImageFile, FileMode.Create);
		var png = capture.EncodeToPNG();
		stream.Write(png,0,png.Length);
		stream.Close();
		DestroyImmediate(capture);
		
		RenderTexture.active = null;
	}
}
