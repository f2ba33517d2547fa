/*
 * Turns a box collider into a barrier that follows a traffic signal: open on blue, a trigger on
 * yellow and solid on red. Awake caches the collider and Start applies the initial colour. After
 * that, a controller calls SetStatus. An optional GUI label shows the current colour over the
 * object.
 */
using UnityEngine;

/// <summary>
/// 信号の壁を実現するスクリプト。
/// 信号機のトリガーが有効だったら、自分の壁が有効になる。
/// 信号機のトリガーが無効だったら、自分の壁も無効になる。 
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Traffic Light Wall")]
public class LANRIVEL_TrafficLightWall : LANRIVEL_TrafficLightBase
{

    public bool DrawGuiText = false;

    private BoxCollider wall;

    /// <summary>
    /// The collider is cached in Awake so it exists before Start and before any controller calls
    /// SetStatus.
    /// </summary>
    void Awake()
    {
        wall = GetComponent<BoxCollider>();
    }

    void Start()
    {
        // Start applies the initial colour once. Later calls from a controller override it.
        SetStatus(initialStatus);
    }

    void OnGUI()
    {
        if (!DrawGuiText)
        {
            return;
        }

        Vector3 trafficPos = transform.position;

        Vector3 camViewPort = Camera.main.WorldToViewportPoint(trafficPos);
        if (camViewPort.z < 0)
        {
            return;
        }
        if (camViewPort.x < 0 || camViewPort.x > 1 || camViewPort.y < 0 || camViewPort.y > 1)
        {
            return;
        }

        Vector3 scrPos = Camera.main.WorldToScreenPoint(trafficPos);
        float x = scrPos.x;
        // GUI y runs downward from the top of the screen, so the screen y is flipped.
        float y = Screen.height - scrPos.y;

        string str = "現在の状態：";
        if (CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.BLUE)
        {
            str += "青（OK）";
        }
        else if (CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.RED)
        {
            str += "赤（STOP）";
        }
        else if (CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.YELLOW)
        {
            str += "黄（ALERT）";
        }

        GUI.Label(new Rect(x, y, 200, 150), str);
    }

    /// <summary>
    /// トラフィックライトの情報に従って壁の有効無効を変更する
    /// </summary>
    /// <param name="code"></param>
    public override void SetStatus(ColorCode code)
    {
        // Unlike the lamp version, the status is applied even when the object is inactive, and
        // NONE leaves the collider unchanged.
        _currentStatus = code;
        if (code == ColorCode.BLUE)
        {
            wall.enabled = false;
        }
        else if (code == ColorCode.YELLOW)
        {
            wall.enabled = true;
            // As a trigger, the wall can still report contacts but lets things pass through.
            wall.isTrigger = true;
        }
        else if (code == ColorCode.RED)
        {
            wall.enabled = true;
            wall.isTrigger = false;
        }
    }

}
