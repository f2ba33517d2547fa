/*
 * Casts a ray from a screen point through the given camera and returns the first physics hit.
 */
using UnityEngine;

public static class UnityMain
{

    /// <summary>
    /// 2Dの値をワールド上の3Dの値に変換する
    /// </summary>
    public static RaycastHit PixelToWorld(Camera cam, Vector3 mousePosition)
    {
        Ray ray = cam.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        // The bool from Raycast is discarded. On a miss, the returned hit has a null collider.
        Physics.Raycast(ray, out hit);
        return hit;
    }
}
