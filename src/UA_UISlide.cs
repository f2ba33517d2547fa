using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps the first child at its resting point while the pointer hovers over this rect, and slides
/// it out by SlideOutPos once StayTime has passed after the pointer leaves.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class UA_UISlide : MonoBehaviour
{
    public float Speed = 1f;
    public float StayTime = 1f;
    public float ExtendPixel = 30f;

    private RectTransform rectTransform;

    private RectTransform childRectTransform;
    public Vector2 SlideOutPos;
    private Vector3 StartPos;

    /// <summary>
    /// 0 means resting at StartPos and 1 means fully slid out; it begins at 0, so the child starts
    /// at rest and slides out unless hovered.
    /// </summary>
    private float SlideRate;
    private float OffEnableTime;
    public bool ContainRect(RectTransform r)
    {
        Vector3[] corners = new Vector3[4];
        r.GetWorldCorners(corners);
        float e = ExtendPixel * 0.5f;
        Rect rect = new Rect(corners[0].x - e, corners[0].y - e, corners[3].x - corners[0].x + ExtendPixel, corners[1].y - corners[0].y + ExtendPixel);

        Vector3 mousePos = Input.mousePosition;
        return rect.Contains(mousePos);
    }


    // Use this for initialization
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // Requires at least one child with a RectTransform; its position at start is the resting
        // point.
        childRectTransform = transform.GetChild(0).GetComponent<RectTransform>();
        StartPos = childRectTransform.localPosition;
    }

    void Update()
    {

        bool hover = HoverCheck();

        if (hover)
        {
            SlideRate -= Time.deltaTime * Speed;

            // While hovered at full slide, each frame pushes the return time StayTime further out.
            if (SlideRate < 0)
            {
                OffEnableTime = Time.time + StayTime;
            }
        }

        if (!hover)
        {
            if (Time.time > OffEnableTime)
                SlideRate += Time.deltaTime * Speed;
        }
        SlideRate = Mathf.Clamp01(SlideRate);
        Move(SlideRate);
    }

    private bool HoverCheck()
    {
        return ContainRect(rectTransform);
    }

    private void Move(float rate)
    {
        Vector3 pos = childRectTransform.localPosition;
        // SlideOutPos is an offset from the rest position; rate 1 places the child at StartPos
        // plus SlideOutPos.
        pos.x = Mathf.Lerp(StartPos.x, SlideOutPos.x + StartPos.x, rate);
        pos.y = Mathf.Lerp(StartPos.y, SlideOutPos.y + StartPos.y, rate);
        childRectTransform.localPosition = pos;
    }
}
