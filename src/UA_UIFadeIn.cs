/*
 * Fades a UI subtree's Images, RawImages and Texts toward a Target opacity that other components
 * set, scaling each graphic's alpha from the value it had when Init ran. Update eases Transparency
 * toward Target every frame and deactivates the object once it is nearly transparent. Showing it
 * again therefore needs the object reactivated, as UA_ONOFF2DGUI does. Restore writes the recorded
 * alphas back.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UA_UIFadeIn : MonoBehaviour
{

    List<Image> uiImages;
    List<RawImage> uiRawImages;
    List<Text> uiTexts;

    /// <summary>
    /// Alphas recorded by Init, index-aligned with the graphic lists; they are the full-opacity
    /// values that Transparency scales.
    /// </summary>
    List<float> uiImagesAlpha;
    List<float> uiRawImagesAlpha;
    List<float> uiTextsAlpha;

    /// <summary>
    /// Current opacity factor; it starts at 0 and is near 0 after self-deactivation, so each
    /// showing fades in from invisible.
    /// </summary>
    private float Transparency;

    [HideInInspector]
    public float Target;

    // Use this for initialization
    void Start()
    {
        Init();
    }


    public void Init()
    {
        uiImages = new List<Image>();
        uiImages.AddRange(GetComponentsInChildren<Image>());

        uiTexts = new List<Text>();
        uiTexts.AddRange(GetComponentsInChildren<Text>());

        uiRawImages = new List<RawImage>();
        uiRawImages.AddRange(GetComponentsInChildren<RawImage>());

        uiImagesAlpha = new List<float>();
        uiTextsAlpha = new List<float>();
        uiRawImagesAlpha = new List<float>();
        for (int i = 0; i < uiImages.Count; i++)
        {
            uiImagesAlpha.Add(uiImages[i].color.a);
        }
        for (int i = 0; i < uiRawImages.Count; i++)
        {
            uiRawImagesAlpha.Add(uiRawImages[i].color.a);
        }
        for (int i = 0; i < uiTexts.Count; i++)
        {
            uiTextsAlpha.Add(uiTexts[i].color.a);
        }
    }

    public void Restore()
    {
        for (int i = 0; i < uiImages.Count; i++)
        {
            if (uiImages[i] != null)
            {
                uiImages[i].color = ChangeColorAlpha(uiImages[i].color, uiImagesAlpha[i]);
            }
        }
        for (int i = 0; i < uiTexts.Count; i++)
        {
            if (uiTexts[i] != null)
            {
                uiTexts[i].color = ChangeColorAlpha(uiTexts[i].color, uiTextsAlpha[i]);
            }
        }
        for (int i = 0; i < uiRawImages.Count; i++)
        {
            if (uiRawImages[i] != null)
            {
                uiRawImages[i].color = ChangeColorAlpha(uiRawImages[i].color, uiRawImagesAlpha[i]);
            }
        }


    }

    void Update()
    {
        // Each frame covers 15 × deltaTime of the remaining gap; at 60 fps that is a quarter, so
        // going from 0 toward 1 gives 0.25, then 0.44.
        Transparency = Mathf.Lerp(Transparency, Target, 15f * Time.deltaTime);

        for (int i = 0; i < uiImages.Count; i++)
        {
            // Null checks skip graphics destroyed since Init.
            if (uiImages[i] != null)
                uiImages[i].color = ChangeColorAlpha(uiImages[i].color, uiImagesAlpha[i] * Transparency);
        }
        for (int i = 0; i < uiRawImages.Count; i++)
        {
            if (uiRawImages[i] != null)
                uiRawImages[i].color = ChangeColorAlpha(uiRawImages[i].color, uiRawImagesAlpha[i] * Transparency);
        }
        for (int i = 0; i < uiTexts.Count; i++)
        {
            if (uiTexts[i] != null)
                uiTexts[i].color = ChangeColorAlpha(uiTexts[i].color, uiTextsAlpha[i] * Transparency);
        }

        // The easing only approaches 0 and never reaches it, so the 0.02 threshold ends the fade
        // by deactivating the object.
        if (Transparency <= 0.02f)
        {
            gameObject.SetActive(false);
        }
    }

    private Color ChangeColorAlpha(Color c, float alpha)
    {
        return new Color(c.r, c.g, c.b, alpha);
    }
}
