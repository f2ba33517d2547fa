using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shows its images and texts while the pointer is over it or over an active OtherArea, and fades
/// them toward MinAlpha once StayTime has passed after the pointer leaves.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UA_UIFade : MonoBehaviour
{
    public float Speed = 3f;
    public float StayTime = 1f;
    public float MinAlpha = 0.1f;
    public float ExtendPixel = 30f;

    private List<Image> uiImages;
    private List<Text> uiTexts;
    private List<float> uiImagesAlpha;
    private List<float> uiTextsAlpha;
    public List<RectTransform> OtherArea;

    private RectTransform rectT = null;

    /// <summary>
    /// Alpha runs from 0 to 1, where 0 means fully visible; Transparency, the factor each graphic's
    /// alpha is scaled by, is its inverse, floored at MinAlpha.
    /// </summary>
    private float Alpha;
    public float Transparency
    {
        get
        {
            // With MinAlpha above zero this never returns 0, so the deactivation check below only
            // triggers when MinAlpha is 0 or less.
            return Mathf.Max(MinAlpha, 1f - Alpha);
        }
    }

    private float OffEnableTime;
    public bool ContainRect(RectTransform r)
    {
        Vector3[] corners = new Vector3[4];
        r.GetWorldCorners(corners);
        float e = ExtendPixel * 0.5f;
        // The rect grows by ExtendPixel in total, half on each side; with 30 the hover zone
        // reaches 15 pixels past every edge.
        Rect rect = new Rect(corners[0].x - e, corners[0].y - e, corners[3].x - corners[0].x + ExtendPixel, corners[1].y - corners[0].y + ExtendPixel);

        Vector3 mousePos = Input.mousePosition;
        return rect.Contains(mousePos);
    }

    // Use this for initialization
    void Start()
    {
        rectT = GetComponent<RectTransform>();
        Init();
    }
    /// <summary>
    /// Records each graphic's authored alpha so that fading scales it instead of overwriting it.
    /// </summary>
    private void Init()
    {
        uiImages = new List<Image>();
        uiImages.AddRange(GetComponentsInChildren<Image>());

        uiTexts = new List<Text>();
        uiTexts.AddRange(GetComponentsInChildren<Text>());

        uiImagesAlpha = new List<float>();
        uiTextsAlpha = new List<float>();
        for (int i = 0; i < uiImages.Count; i++)
        {
            uiImagesAlpha.Add(uiImages[i].color.a);
        }
        for (int i = 0; i < uiTexts.Count; i++)
        {
            uiTextsAlpha.Add(uiTexts[i].color.a);
        }
    }

    void OnEnable()
    {
        // Re-enabling starts the panel faded; it shows while the pointer is over it.
        Alpha = 1.0f;
    }

    void OnDisable()
    {
        Alpha = 0.001f;
    }

    void Update()
    {
        // When the number of child graphics changes, authored alphas are written back before
        // rescanning, or the faded values would be captured as the new originals.
        if (GetComponentsInChildren<Image>().Length != uiImages.Count ||
            GetComponentsInChildren<Text>().Length != uiTexts.Count)
        {
            for (int i = 0; i < uiImages.Count; i++)
            {
                uiImages[i].color = ChangeColorAlpha(uiImages[i].color, uiImagesAlpha[i]);
            }
            for (int i = 0; i < uiTexts.Count; i++)
            {
                uiTexts[i].color = ChangeColorAlpha(uiTexts[i].color, uiTextsAlpha[i]);
            }
            Init();
        }

        bool hover = HoverCheck();

        if (hover)
        {
            // Alpha only falls while the pointer stays over the panel; once it reaches zero, each
            // frame pushes the restore time StayTime further out.
            Alpha -= Time.deltaTime * Speed;

            if (Alpha < 0)
            {
                OffEnableTime = Time.time + StayTime;
            }
        }
        if (!hover)
        {
            // Fading out waits until StayTime has passed since the pointer last held the panel
            // fully shown.
            if (Time.time > OffEnableTime)
                Alpha += Time.deltaTime * Speed;
        }

        Alpha = Mathf.Clamp01(Alpha);

        for (int i = 0; i < uiImages.Count; i++)
        {
            uiImages[i].color = ChangeColorAlpha(uiImages[i].color, uiImagesAlpha[i] * Transparency);
        }
        for (int i = 0; i < uiTexts.Count; i++)
        {
            uiTexts[i].color = ChangeColorAlpha(uiTexts[i].color, uiTextsAlpha[i] * Transparency);
        }

        if (Transparency == 0)
        {
            this.gameObject.SetActive(false);
        }

    }

    private Color ChangeColorAlpha(Color c, float alpha)
    {
        return new Color(c.r, c.g, c.b, alpha);
    }

    private bool HoverCheck()
    {
        bool c = ContainRect(rectT);

        // Inactive extra areas are skipped, so only visible companion panels keep this one faded.
        for (int i = 0; i < OtherArea.Count; i++)
        {
            if (OtherArea[i].gameObject.activeSelf)
                c |= ContainRect(OtherArea[i]);
        }

        return c;
    }
}
