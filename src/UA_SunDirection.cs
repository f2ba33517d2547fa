/*
 * Computes the sun's elevation and azimuth in degrees for a date, clock time and place, and
 * returns them as (elevation, azimuth, 0). A day angle over the year feeds trigonometric series
 * for declination and equation of time. These give true solar time, then the hour angle, then
 * elevation and azimuth.
 */
using UnityEngine;
using System;

// 緯度経度と年、月、日、時、分指定で太陽の方向を求めて返します

public static class UA_SunDirection
{
	// 年初からの日数計算
	private static int CalcDayCount(DateTime date)
	{
		DateTime StartDay = new DateTime(date.Year,1,1);
		// January 1 gives 0.
		return (date-StartDay).Days;
	}

	// 太陽赤緯計算
	private static double 太陽赤緯(double oj)
	{
		double Part0 = 0.33281;
		double Part1 = -22.984 * Math.Cos(oj);
		double Part2 = -0.3499 * Math.Cos(2 * oj);
		double Part3 = -0.1398 * Math.Cos(3 * oj);

		double Part4 = 3.7872 * Math.Sin(oj);
		double Part5 = 0.0325 * Math.Sin(2 * oj);
		double Part6 = 0.07187 * Math.Sin(3 * oj);

		double G = Part0 + Part1 + Part2 + Part3 + Part4 + Part5 + Part6;

		// The series yields degrees; the result is returned in radians.
		return G * Math.PI / 180.0;
	}

	// 均時差計算
	private static double 均時差(double oj)
	{
		double Part0 = 0.0072 * Math.Cos(oj);
		double Part1 = -0.0528 * Math.Cos(2 * oj);
		double Part2 = -0.0012 * Math.Cos(3 * oj);
		double Part3 = -0.1229 * Math.Sin(oj);
		double Part4 = -0.1565 * Math.Sin(2 * oj);
		double Part5 = -0.0041 * Math.Sin(3 * oj);

		return Part0 + Part1 + Part2 + Part3 + Part4 + Part5;
	}

    // 真太陽時計算
	private static double 真太陽時(DateTime date, double Longitude, double eq)
	{
		double V = date.Hour + date.Minute / 60.0 + date.Second / 3600.0;
		// Clock time is taken as mean time at 135° east. At longitude 139.72912 this adds 0.315 h,
		// about 19 minutes, plus the equation of time in hours.
		return V + (Longitude - 135) / 15.0 + eq;
	}

    // 太陽高度計算
	private static double 太陽高度(double Latitude, double sd, double t)
	{
		return Math.Asin(Math.Sin(Latitude) * Math.Sin(sd) + Math.Cos(Latitude) * Math.Cos(sd) * Math.Cos(t)) / Math.PI * 180;
	}

	// 太陽方位角計算
	private static double 太陽方位角(double Latitude, double h, double sd, double t)
	{
		double AsinAzimuth = Math.Asin(Math.Cos(sd) * Math.Sin(t) / Math.Cos(h)) / Math.PI * 180;
		double Azimuth = Math.Atan(Math.Cos(Latitude) * Math.Cos(sd) * Math.Sin(t) / (Math.Sin(Latitude) * Math.Sin(h) - Math.Sin(sd))) / Math.PI * 180;

		// Atan only covers -90..90 degrees, so the sign of AsinAzimuth chooses the half-circle for
		// 0..360.
		if (Azimuth < 0)
		{
			if (AsinAzimuth < 0)
			{
				return 180 + Azimuth;
			}
			else
			{
				return 360 + Azimuth;
			}
		}
		else
		{
			if (AsinAzimuth < 0)
			{
				return Azimuth;
			}
			else
			{
				return 180 + Azimuth;
			}
		}
	}

	public static Vector3 CalcSunDir( DateTime date, double Latitude, double Longitude)
	{
		int DayCount = CalcDayCount( date ); // 日数

		int AllDayCount = DateTime.IsLeapYear(date.Year) ? 366 : 365;
		// Mid-day fraction of the year as an angle: day 0 of 365 gives 2π·0.5/365.
		double oj = 2 * Math.PI * ( DayCount + 0.5 ) / AllDayCount;

		double sd = 太陽赤緯(oj); // 太陽赤緯

		double eq = 均時差(oj); // 均時差
		double t = 真太陽時(date, Longitude, eq); // 真太陽時

		// The hour angle is zero at true solar time 12 and changes by π/12 per hour.
		double H = Math.PI / 12 * t - Math.PI;  // 時角計算
		double h = 太陽高度(Latitude * Math.PI / 180, sd, H); // 太陽高度
		// Elevation comes back in degrees, so it is converted to radians again for the azimuth.
		double Az = 太陽方位角(Latitude * Math.PI / 180, h * Math.PI / 180, sd, H); // 太陽方位角

		return new Vector3((float)h, (float)Az, 0);
	}
}
