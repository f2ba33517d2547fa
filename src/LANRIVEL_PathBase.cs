/*
 * Holds a path's waypoint list; when the object is selected in the editor it draws a cube at each
 * waypoint and a line between consecutive points, with no closing line back to the first.
 */
using UnityEngine;

[AddComponentMenu("Scripts (LANRIVEL)/AI/Path Base")]
public class LANRIVEL_PathBase : MonoBehaviour
{
	/// <summary>
	/// ウェイポイント
	/// </summary>
	public LANRIVEL_PathInfo waypoints;

	public int selectedIndex = 0;

	//----------------------------
	// OnDrawGizmosSelected
	//----------------------------
	void OnDrawGizmosSelected()
	{
		//----------------------------
		// Draw Line
		//----------------------------
		if ( waypoints.Length > 0 )
		{
			for ( int i = 0; i < waypoints.Length; ++i )
			{
				// Waypoints are stored locally, so the gizmos follow this object's transform.
				Gizmos.DrawCube(waypoints.GetWorldPos(i, transform), new Vector3(0.5f, 0.5f, 0.5f));
			}

			for ( int i = 0; i < waypoints.Length - 1; ++i )
			{
				Gizmos.DrawLine(waypoints.GetWorldPos(i, transform), waypoints.GetWorldPos(i + 1, transform));
			}
		}
	}

}
