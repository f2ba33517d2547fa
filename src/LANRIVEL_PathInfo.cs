/*
 * Serializable list of waypoints whose positions are stored local to a transform the caller passes
 * in; GetWorldPos and SetWorldPos convert between that space and world space. Length and Count
 * both return the list size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LANRIVEL_PathInfo
{
	public List<LANRIVEL_WayPoint> points;

	public LANRIVEL_PathInfo()
	{
		this.points = new List<LANRIVEL_WayPoint>();
	}
	
	public int Length
	{
		get
		{
			return this.points.Count;
		}
	}
	public int Count
	{
		get
		{
			return this.points.Count;
		}
	}
	public LANRIVEL_WayPoint this[int index]
	{
		get
		{
			return this.points[index];
		}
	}
	public Vector3 GetWorldPos( int index, Transform t )
	{
		return t.TransformPoint( this.points[index].localPosition );
	}
	public void SetWorldPos( int index, Vector3 pos, Transform t )
	{
		this.points[index].localPosition = t.InverseTransformPoint( pos );
	}
	public void SetPoint( LANRIVEL_WayPoint[] points )
	{
		// The array's elements are copied into a new list, so later inserts and removals do not
		// change the array's size.
		this.points = new List<LANRIVEL_WayPoint>( points );
	}
	public void RemoveAt( int index )
	{
		this.points.RemoveAt( index );
	}
	public void Insert( int index, LANRIVEL_WayPoint item)
	{
		this.points.Insert( index, item );
	}
}
