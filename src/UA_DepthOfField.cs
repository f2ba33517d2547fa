using UnityEngine;

/// <summary>
/// Depth-of-field image effect of the camera; its aperture is set from UA_CameraFunc's sliders and
/// handed to the material.
/// </summary>
public class UA_DepthOfField : ImageEffectBase
{
    public float ApartureDiameter;
    public int ApartureCount;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        material.SetFloat("_ApartureDiameter", ApartureDiameter);
        material.SetFloat("_ApartureCount", ApartureCount);
        Graphics.Blit(source, destination, material);
    }
}
