using UnityEngine;

/// <summary>
/// Depth-of-field settings of the camera, set from UA_CameraFunc's sliders.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UA_DepthOfField : MonoBehaviour
{
    public float ApartureDiameter;
    public int ApartureCount;
}
