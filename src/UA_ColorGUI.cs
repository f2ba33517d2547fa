/*
 * Keeps a trio of RGB sliders and a trio of HSV sliders in step with each other and with the color
 * of the material handed to SetMaterial. A generated hue bar can also be dragged with the mouse,
 * through events from the UA_MouseEvents component on the same object. Two flags stop the slider
 * groups from feeding back into each other, and CurrentMaterial stays null while SetMaterial loads
 * values, so the listeners ignore those writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UA_ColorGUI : MonoBehaviour
{
	
	public RawImage ColorBar;
	
	public Slider RSlider;
	public Slider GSlider;
	public Slider BSlider;
	public Slider HSlider;
	public Slider SSlider;
	public Slider VSlider;
	
	public Text RGBInfoText;
	
	Material CurrentMaterial;

	bool HSVMouseButtonDown;

	bool changeHSVbyRGB;
	bool changeRGBbyHSV;

	/// <summary>
	/// All inputs and outputs lie in 0 to 1. For example, H 0.5, S 1, V 1 gives 180 degrees, sector
	/// i = 3, f = 0, p = 0 and q = 1, so the result is (0, 1, 1).
	/// </summary>
	Vector3 HSVtoRGB( float H, float S, float V )
	{
		if( S == 0.0f )
		{
			return new Vector3( V,V,V );
		}

		// A hue of 1 wraps to 0, which keeps the sector index within 0 to 5.
		if( H >= 1.0f )
		{
			H = 0.0f;
		}

		H = 360.0f * H;

		int i = (int)Mathf.Floor(H/60.0f);
		float f = ( H / 60.0f )  - i;

		float p = V * ( 1.0f - S );
		float q = V * ( 1.0f - S * f );
		float t = V * ( 1.0f - S * ( 1.0f - f ) );

		float R = 0.0f;
		float G = 0.0f;
		float B = 0.0f;

		switch( i )
		{
		case 0:
			R = V;
			G = t;
			B = p;
			break;
		case 1:
			R = q;
			G = V;
			B = p;
			break;
		case 2:
			R = p;
			G = V;
			B = t;
			break;
		case 3:
			R = p;
			G = q;
			B = V;
			break;
		case 4:
			R = t;
			G = p;
			B = V;
			break;		
		case 5:
			R = V;
			G = p;
			B = q;
			break;
		}
		return new Vector3( R, G, B );
	}

	Vector3 RGBtoHSV( float R, float G, float B )
	{
		float Vmax = Mathf.Max( B, Mathf.Max( R, G ) );


		// Black returns hue and saturation 0 instead of dividing by zero, and a gray skips the hue
		// branch with S = 0.
		if( Vmax == 0 )
		{
			return Vector3.zero;
		}

		float Vmin = Mathf.Min( B, Mathf.Min( R, G ) );

		float V = Vmax;
		float S = ( Vmax - Vmin ) / Vmax;

		float H = 0.0f;

		if( Vmax - Vmin != 0.0f )
		{
			// The later checks override earlier ones, so on ties blue wins, then green. For
			// example, (1, 0.5, 0) gives 30 degrees, which becomes 0.083.
			if( R == Vmax )
			{
				H = 60.0f * ( G - B ) / ( Vmax - Vmin );
			}
			
			if( G == Vmax )
			{
				H = 60.0f * ( 2.0f + ( B - R ) / ( Vmax - Vmin ) );
			}
			
			if( B == Vmax )
			{
				H = 60.0f * ( 4.0f + ( R - G ) / ( Vmax - Vmin ) );
			}
			
			if( H < 0.0f )
			{
				H += 360.0f;
			}
			
			H = H / 360.0f;
		}
		return new Vector3( H, S, V );
	}


	void CreateTexture()
	{
		Texture2D tex = new Texture2D( 256, 256 );
		
		for( int i = 0; i < tex.width; i++ )
		{
			for( int j = 0; j < tex.height; j++ )
			{
				float H = (float)i / tex.width;
				float S = (float)j / tex.height;
				float V = 1.0f;
				
				// Pixels get full saturation, with hue from the column and brightness from the
				// row, which is the mapping me_OnMouseMove uses for a drag point.
				Vector3 col = HSVtoRGB(H,V,S);
				
				tex.SetPixel( i,j, new Color( col.x, col.y, col.z ) );
			}
		}
		
		tex.Apply();
		
		ColorBar.texture = tex;
	}

	// Use this for initialization
	void Start ()
	{
		CreateTexture();

		UA_MouseEvents me = GetComponent<UA_MouseEvents>();

		me.OnMouseMove += new UA_MouseMoveEventHandler(me_OnMouseMove);
		me.OnMouseButtonDown += new UA_MouseButtonDownEventHandler(me_OnMouseButtonDown);
		me.OnMouseButtonUp += new UA_MouseButtonUpEventHandler(me_OnMouseButtonUp);

		HSlider.onValueChanged.AddListener( onValueChangedHSV );
		VSlider.onValueChanged.AddListener( onValueChangedHSV );
		SSlider.onValueChanged.AddListener( onValueChangedHSV );

		RSlider.onValueChanged.AddListener( onValueChangedRGB );
		GSlider.onValueChanged.AddListener( onValueChangedRGB );
		BSlider.onValueChanged.AddListener( onValueChangedRGB );
	}

	void SetColor( Vector3 rgb )
	{
		Color col = new Color( rgb.x, rgb.y, rgb.z, 1.0f );

		if( CurrentMaterial != null )
		{
			CurrentMaterial.color = col;
		}
		SetRGBInfoText(rgb);
	}

	void SetRGBInfoText( Vector3 rgb )
	{
		if( RGBInfoText != null )
		{
			RGBInfoText.text = "RGB = " + "(" + (int)(rgb.x*255.0f) + "," + (int)(rgb.y*255.0f) + "," + (int)(rgb.z*255.0f) + ")";
		}
	}

	void OnDisable()
	{
		CurrentMaterial = null;
	}



	void onValueChangedRGB( float v )
	{
		if( CurrentMaterial == null )
		{
			return;
		}

		if( changeRGBbyHSV )
		{
			return;
		}

		SetColor(new Vector3(RSlider.value,GSlider.value,BSlider.value));

		// Writing the HSV sliders fires onValueChangedHSV, which returns early while this flag is
		// set, so it cannot convert back and overwrite the RGB values just chosen.
		changeHSVbyRGB = true;

		Vector3 hsv = RGBtoHSV(RSlider.value, GSlider.value, BSlider.value);
		HSlider.value = hsv.x;
		SSlider.value = hsv.y;
		VSlider.value = hsv.z;

		changeHSVbyRGB = false;
	}

	void onValueChangedHSV( float s )
	{
		if( CurrentMaterial == null )
		{
			return;
		}
		
		if( changeHSVbyRGB )
		{
			return;
		}
		
		changeRGBbyHSV = true;

		Vector3 rgb = HSVtoRGB( HSlider.value, SSlider.value, VSlider.value );
		
		SetColor(rgb);

		RSlider.value = rgb.x;
		GSlider.value = rgb.y;
		BSlider.value = rgb.z;

		changeRGBbyHSV = false;

	}

	void me_OnMouseButtonUp()
	{
		HSVMouseButtonDown = false;
	}

	void me_OnMouseButtonDown()
	{

		Vector2 v = GetHV(ColorBar.rectTransform);
		
		// A press only starts a drag when it lands inside the bar.
		if(  v.x >= 0.0f && v.x < 1.0f && v.y >= 0.0f && v.y <= 1.0f )
		{
			HSVMouseButtonDown = true;
		}

	}

	void me_OnMouseMove()
	{
		Vector2 v = GetHV(ColorBar.rectTransform);

		if( HSVMouseButtonDown )
		{


			// Clamping lets a drag continue outside the bar, pinned to its nearest edge.
			v.x = Mathf.Clamp01( v.x );
			v.y = Mathf.Clamp01( v.y );

			Vector3 rgb = HSVtoRGB(v.x,1.0f,v.y);
			// These writes fire onValueChangedRGB, which applies the color and updates the HSV
			// sliders.
			RSlider.value = rgb.x;
			GSlider.value = rgb.y;
			BSlider.value = rgb.z;
				
		}
	}

	public Vector2 GetHV( RectTransform r )
	{		
		Vector3[] fourCorners = new Vector3[4];
		r.GetWorldCorners(fourCorners);
		// Corners 0, 1 and 3 give the bottom-left origin, height and width. A bar at x 100 with
		// width 200 and the mouse at x 150 yields 0.25.
		Rect rect = new Rect(fourCorners[0].x, fourCorners[0].y,fourCorners[3].x - fourCorners[0].x,fourCorners[1].y - fourCorners[0].y);

		Vector3 mp = Input.mousePosition;

		return new Vector2( (mp.x-rect.x) / rect.width,(mp.y-rect.y) / rect.height );
	}

	void me_OnLeftMouseButtonClick() { }

	public void SetMaterial( Material mat )
	{
		// While this is null, both slider listeners return early, so loading the sliders neither
		// rewrites the material nor triggers a conversion.
		CurrentMaterial = null;

		Vector3 hsv = RGBtoHSV(mat.color.r,mat.color.g,mat.color.b);

		HSlider.value = hsv.x;
		SSlider.value = hsv.y;
		VSlider.value = hsv.z;
		RSlider.value = mat.color.r;
		GSlider.value = mat.color.g;
		BSlider.value = mat.color.b;

		SetRGBInfoText(new Vector3(RSlider.value,GSlider.value,BSlider.value));


		CurrentMaterial = mat;
	}
}
