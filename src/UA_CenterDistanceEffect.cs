using UnityEngine;

/// <summary>
/// Position of the point under the mouse and its depth along the view; the orbit mode turns about it
/// and scales its panning by the depth.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UA_CenterDistanceEffect : MonoBehaviour
{
    public float CenterDistance = 10.0f;
    [HideInInspector]
    public Vector3 CenterPosition;

    public void UpdateDistance()
    {
        RaycastHit hit = UnityMain.PixelToWorld(GetComponent<Camera>(), Input.mousePosition);
        if (hit.collider != null)
        {
            CenterPosition = hit.point;
            CenterDistance = Vector3.Dot(hit.point - transform.position, transform.forward);
        }
        else
        {
            // Nothing under the mouse: the last depth is kept, at the point under the mouse.
            Vector3 mouse = Input.mousePosition;
            CenterPosition = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, CenterDistance));
        }
    }
}
