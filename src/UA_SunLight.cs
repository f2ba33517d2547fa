/*
 * Aims this directional light at the sun position for a set date, time and place, optionally
 * through a date slider, a time slider and a text label. Each Update pushes inspector edits to the
 * sliders and reads the sliders back as the working date and time. It then recomputes the rotation
 * and publishes direction and color as the global shader values lightDir and lightColor.
 */
using UnityEngine;
using System;

// 平行光源に適した角度を設定します

[ExecuteInEditMode]
[ RequireComponent (typeof (Light))]
public class UA_SunLight : MonoBehaviour {

	[ Range(0, 23)]
	public int Hour = 12;
	[ Range(0, 59)]
	public int Minute = 0;

	[ Range(0, 3000)]
	public int Year = 2015;
	[ Range(1, 12)]
	public int Month = 1;
	[ Range(1, 30)]
	public int Day = 1;

	public double Latitude = 35.663997; // 東京の位置
	public double Longitude = 139.72912; // 東京の位置

	public bool SyncIntensity;
	public float StartIntensity = 0.5f;

	[ Range(0, 23)]
	public int MinTime = 8;

	[ Range(0, 23)]
	public int MaxTime = 18;

	private DateTime PrevDatetime;
	public string DateTimeFormat = "yyyy年MM月dd日　HH時mm分";

	[ Range (-180, 180)]
	public float AngleOffset;
	private float PrevAngleOffset;

	public UnityEngine.UI.Slider DateSlider;
	public UnityEngine.UI.Slider TimeSlider;
	public UnityEngine.UI.Text DateTimeString;

	void Start () {
		PrevDatetime = new DateTime(Year,Month,Day,Hour,Minute,0);
		SetGUI();
		SetDatetime( GetGUI() );
	}
	
	void Update () {
		if( SyncIntensity )
		{
			// Uses the dot product of straight down with the light direction: an overhead sun
			// gives StartIntensity, and the horizon or below gives the 0.01 floor.
			light.intensity = Math.Max( 0.01f, Vector3.Dot( Vector3.down, transform.forward ) * StartIntensity);
		}

		if( PrevDatetime.Month != Month || PrevDatetime.Day != Day || PrevDatetime.Hour != Hour || PrevDatetime.Minute != Minute || PrevAngleOffset != AngleOffset )
		{
			// The sliders are updated before being read below, so inspector or SetTime edits are
			// not overwritten by the old slider positions.
			SetGUI();
		}

		DateTime dt = GetGUI();
		SetDatetime( dt );

		Shader.SetGlobalVector("lightDir", transform.forward );
		Shader.SetGlobalVector("lightColor", light.color * light.intensity);
	}

    // セッター、ゲッター群
    public void SetTime(int y,int M, int d, int h, int m)
    {
        Year = y;
        Month = M;
        Day = d;
        Hour = h;
        Minute = m;
    }

    public DateTime GetTime()
    {
        // A day that does not exist in the month, such as February 30, makes the DateTime
        // constructor throw.
        return new DateTime(Year, Month, Day, Hour, Minute, 0);
    }

    // 時刻をセットする
    private void SetDatetime(DateTime d)
    {
        PrevDatetime = d;
        PrevAngleOffset = AngleOffset;

        // 太陽方向を計算する
        Vector3 SunDirection = UA_SunDirection.CalcSunDir(d, Latitude, Longitude);

		// Elevation becomes the X (pitch) angle and azimuth plus AngleOffset becomes the Y angle;
		// the light is then placed 100000 units back along its direction.
		transform.localRotation = Quaternion.Euler( SunDirection + new Vector3(0, AngleOffset, 0) );
		transform.position = -transform.forward * 100000f;
        
    }

    private void SetGUI()
    {
        if (DateSlider == null || TimeSlider == null)
        {
            return;
        }

        // With MinTime 8 and MaxTime 18, 13:30 gives (13.5 - 8) / 10 = 0.55.
        float time = (Hour + Minute / 60.0f - MinTime) / (MaxTime - MinTime);
        TimeSlider.value = time;
        DateTime d = new DateTime(Year, Month, Day, Hour, Minute, 0);

        // Day index over 364 or 365, which GetGUI multiplies back, so December 31 is 1.
        float DayOfYear = (d.DayOfYear - 1) / (DateTime.IsLeapYear(Year) ? 365f : 364f);
        DateSlider.value = DayOfYear;
    }

    // GUIからdatetimeを生成する
    private DateTime GetGUI()
    {
        if (DateSlider == null || TimeSlider == null)
        {
            return new DateTime(Year,Month,Day,Hour,Minute,0);
        }

        float R = MinTime + (MaxTime - MinTime) * TimeSlider.value;
        int h = (int)Mathf.Floor(R);
        // Reverses SetGUI: 0.55 gives 8 + 5.5 = 13.5, so 13:30.
        int m = (int)((R - h) * 60);

        // Whole days from January 1; slider value 1 lands on December 31.
        int t = Mathf.RoundToInt(DateSlider.value * (DateTime.IsLeapYear(Year) ? 365f : 364f));

        DateTime d = new DateTime(Year, 1, 1, h, m, 0) + new TimeSpan(t, 0, 0, 0);

        // Writes the slider result back into the fields, so they match PrevDatetime and the change
        // check in Update stays quiet until the next edit.
        Hour = h;
        Minute = m;
        Month = d.Month;
        Day = d.Day;
        
        if( DateTimeString )
        {
			DateTimeString.text = d.ToString(DateTimeFormat);
        }
        
        return d;
    }
}
