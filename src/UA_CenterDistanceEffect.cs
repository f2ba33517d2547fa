using UnityEngine;

/// <summary>
/// Distance and position of the point seen at the screen centre; the orbit mode turns about it and
/// scales its panning by the distance.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UA_CenterDistanceEffect : MonoBehaviour
{
    public float CenterDistance = 10.0f;
    [HideInInspector]
    public Vector3 CenterPosition;

    public void UpdateDistance()
    {
        RaycastHit hit = UnityMain.PixelToWorld(GetComponent<Camera>(), new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
        if (hit.collider != null)
        {
            CenterPosition = hit.point;
            CenterDistance = (hit.point - transform.position).magnitude;
        }
        else
        {
            // Nothing under the centre: the last distance is kept along the current view.
            CenterPosition = transform.position + transform.forward * CenterDistance;
        }
    }
}
