/*
 * Axis-aligned rectangle in a 2D plane, with LeftTop holding the smaller x and larger y and
 * RightBottom the larger x and smaller y. The car constructor builds a detection area ahead of a
 * car in its collider's local x–z plane, and the other methods test points and rectangles against
 * it or grow it.
 */
using UnityEngine;
using System;

[Serializable]
public class Region
{
    public Vector2 LeftTop;
    public Vector2 RightBottom;

    public Region( Vector2 lefttop, Vector2 rightbottom )
    {
        LeftTop = lefttop;
        RightBottom = rightbottom;
    }

	public Region( LANRIVEL_CarAI ai )
	{
		// Uses the first MeshCollider found under the car.
		var col = ai.GetComponentsInChildren<MeshCollider>()[0];
		var size = ai.GetColliderSize();

		//--- 接近感知中心、左端の取得
		var localcenter = col.transform.InverseTransformPoint( col.bounds.center );
		var halfWidth = ( size.x / 2 ) + 0.1f;
		var halfLength = ( size.z / 2 ) + 0.1f;
		// The area starts just past the car's front, 0.1 padding included, and reaches
		// detectDistance beyond; e.g. length 4, centre z 0 and detectDistance 10 give z from 2.1
		// to 12.1.
		var farZLocal = halfLength + localcenter.z + ai.detectDistance;
		var originZLocal = halfLength + localcenter.z ;

		LeftTop = new Vector2( -halfWidth, farZLocal);
		RightBottom = new Vector2( halfWidth, originZLocal );
	}

	public bool inRegion( Vector2 p )
    {
        // Left and bottom edges are inclusive, right and top exclusive.
        return p.x >= LeftTop.x && p.y < LeftTop.y && p.x < RightBottom.x && p.y >= RightBottom.y;
    }

    public bool inRegion(Region rect )
    {
        // True when the ranges overlap on both axes; touching edges count.
        return (LeftTop.x <= rect.LeftTop.x && RightBottom.x >= rect.LeftTop.x || rect.LeftTop.x <= LeftTop.x && rect.RightBottom.x >= LeftTop.x)
            && (RightBottom.y <= rect.RightBottom.y && LeftTop.y >= rect.RightBottom.y || rect.RightBottom.y <= RightBottom.y && rect.LeftTop.y >= RightBottom.y);
    }

    public void Extend( float x, float y)
    {
        // Grows the rectangle just enough to contain the point; it never shrinks.
        if (LeftTop.x > x) LeftTop.x = x;
        if (RightBottom.x < x) RightBottom.x = x;
        if (LeftTop.y < y) LeftTop.y = y;
        if (RightBottom.y > y) RightBottom.y = y;
    }

    public bool isIntersect(Region rect)
    {
        // Strict comparisons, so rectangles that only share an edge do not intersect here.
        if( LeftTop.x < rect.RightBottom.x && LeftTop.y > rect.RightBottom.y 
            && RightBottom.x > rect.LeftTop.x && RightBottom.y < rect.LeftTop.y )
        {
            return true;
        }
        return false;
    }

}
