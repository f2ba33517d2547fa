/*
 * Runs one shared clock against several signal timelines and pushes each timeline's current colour
 * to its lights. Awake rejects an empty set or unequal total durations, and Start computes each
 * TotalTime and marks every timeline as having no phase yet. Update advances the clock, wraps it
 * by the cycle length, finds the active phase in each timeline by walking its intervals, and calls
 * SetStatus only when the phase changes. OnGUI can label each visible light with its colour and
 * the seconds left in its phase.
 */
using UnityEngine;

/// <summary>
/// 信号機の交差点のコントローラースクリプト
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Traffic Light Intersection Controller")]
public class LANRIVEL_TrafficLightIntersectionController : MonoBehaviour
{

    /// <summary>
    /// When false, the clock stops and the lights keep their last colour.
    /// </summary>
    public bool isEnabled = true;

    /// <summary>
    /// デバッグ用GUIを使用する
    /// </summary>
    public bool DrawGuiText = false;

    /// <summary>
    /// 信号機のタイムラインの設定
    /// １番目 ＝ Ａ方向の信号機
    /// ２番目 ＝ Ｂ方向の信号機
    /// </summary>
    public LANRIVEL_TrafficLightTimeLine[] timeLines;

    // タイムラインの状態を保存する
    private int[] signalIndices;

    // デバッグ用
    private float[] leftTime;

    /// <summary>
    /// One clock for all timelines, so the directions stay in step with each other.
    /// </summary>
    private float elapsedTime = 0;

    void Awake()
    {
        // All timelines share one clock, elapsedTime, so their total durations must match or they
        // drift out of phase.
        if (timeLines.Length == 0)
        {
            throw new System.Exception("タイムラインの設定がありません。");
        }

        // Awake runs before Init has filled TotalTime, so the sums are taken directly. The
        // equality test is exact on floats.
        float firstTimeLen = GetTotalLength(timeLines[0]);

        for (int i = 0; i < timeLines.Length; i++)
        {
            float tempLen = GetTotalLength(timeLines[i]);
            if (firstTimeLen != tempLen)
            {
                throw new System.Exception("信号機の合計時間が違います。タイムラインの時間を正しく設定して下さい。");
            }
        }
    }

    void Start()
    {
        if (timeLines == null || timeLines.Length == 0)
        {
            throw new System.Exception("TrafficSignalが設定されていません。" + transform.name);
        }

        for (int i = 0; i < timeLines.Length; i++)
        {
            // Init computes TotalTime, which Update uses for wrapping.
            timeLines[i].Init();
        }

        signalIndices = new int[timeLines.Length];
        for (int i = 0; i < signalIndices.Length; i++)
        {
            // -1 matches no phase, so the first Update always pushes a colour to every light.
            signalIndices[i] = -1;
        }

        // デバッグ用
        leftTime = new float[timeLines.Length];
    }

    void Update()
    {
        if (!isEnabled)
        {
            return;
        }

        // 絶対時間を加算する。
        elapsedTime += Time.deltaTime;

        // 信号機のタイムラインを分岐する
        for (int i = 0; i < timeLines.Length; i++)
        {
            int tempSignalIdx = -1;

            // Wrapping the shared clock against each timeline works only because Awake made all
            // totals equal. A total of zero leaves the clock as it is.
            while (timeLines[i].TotalTime > 0 && elapsedTime > timeLines[i].TotalTime)
            {
                elapsedTime -= timeLines[i].TotalTime;
            }
            float tempInterval = elapsedTime;

            // Walks cumulative intervals: with 10, 3 and 12 seconds and elapsedTime 14.2, phase 2 is
            // active and leftTime is 10.8.
            for (int j = 0; j < timeLines[i].timeLine.Length; j++)
            {
                // Using > places a time exactly on a boundary in the earlier phase.
                if (tempInterval > timeLines[i].timeLine[j].interval)
                {
                    tempInterval -= timeLines[i].timeLine[j].interval;
                }
                else
                {
                    tempSignalIdx = j;

                    // デバッグ用
                    leftTime[i] = timeLines[i].timeLine[j].interval - tempInterval;

                    break;
                }
            }

            // Lights are told only when their timeline enters a new phase, not every frame.
            if (signalIndices[i] != tempSignalIdx)
            {
                for (int j = 0; j < timeLines[i].trafficLights.Length; j++)
                {
                    timeLines[i].trafficLights[j].SetStatus(timeLines[i].timeLine[tempSignalIdx].code);
                }

                signalIndices[i] = tempSignalIdx;
            }
        }
    }

    /// <summary>
    /// Three stacked spheres, blue at the base, then yellow and red, mark the controller in the
    /// editor.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.5f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + Vector3.up, 0.5f);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position + Vector3.up * 2, 0.5f);
    }

    void OnGUI()
    {
        if (!DrawGuiText)
        {
            return;
        }

        // 信号機の状態を表示する
        for (int i = 0; i < timeLines.Length; i++)
        {
            DrawGUI(i);
        }

        DrawGUI();
    }

    /// <summary>
    /// 信号機の状態を一括に変える
    /// </summary>
    /// <param name="code"></param>
    private void SetStatus(LANRIVEL_TrafficLightBase.ColorCode code)
    {
        // Sends the same colour to every light in every timeline.
        for (int i = 0; i < timeLines.Length; i++)
        {
            for (int j = 0; j < timeLines[i].trafficLights.Length; j++)
            {
                timeLines[i].trafficLights[j].SetStatus(code);
            }
        }
    }

    private void DrawGUI(int idx)
    {
        for (int i = 0; i < timeLines[idx].trafficLights.Length; i++)
        {
            Vector3 trafficPos = timeLines[idx].trafficLights[i].transform.position;

            // Lights behind the camera (z < 0) or outside the 0–1 viewport range get no label.
            Vector3 camViewPort = Camera.main.WorldToViewportPoint(trafficPos);
            if (camViewPort.z < 0)
            {
                continue;
            }
            if (camViewPort.x < 0 || camViewPort.x > 1 || camViewPort.y < 0 || camViewPort.y > 1)
            {
                continue;
            }

            Vector3 scrPos = Camera.main.WorldToScreenPoint(trafficPos);
            float x = scrPos.x;
            // Screen coordinates start at the bottom, but GUI coordinates start at the top, so y
            // is flipped.
            float y = Screen.height - scrPos.y;

            string str = "現在の状態：";
            if (timeLines[idx].trafficLights[i].CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.BLUE)
            {
                str += "青（OK）";
            }
            else if (timeLines[idx].trafficLights[i].CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.RED)
            {
                str += "赤（STOP）";
            }
            else if (timeLines[idx].trafficLights[i].CurrentStatus == LANRIVEL_TrafficLightBase.ColorCode.YELLOW)
            {
                str += "黄（ALERT）";
            }

            // leftTime is kept per timeline, so every light in one timeline shows the same
            // countdown.
            str += "\nあと" + leftTime[idx].ToString("F1") + "秒で信号切替";

            GUI.Label(new Rect(x, y, 200, 150), str);
        }
    }

    private void DrawGUI()
    {
        if (!DrawGuiText)
        {
            return;
        }

    }

    /// <summary>
    /// 信号機のタイムラインのtotal timeを計算するメソッド
    /// </summary>
    /// <param name="timeLine"></param>
    /// <returns></returns>
    float GetTotalLength(LANRIVEL_TrafficLightTimeLine timeLine)
    {
        // Gives the same sum as TimeLine.Init, but without needing Init to have run.
        float len = 0;

        for (int i = 0; i < timeLine.timeLine.Length; i++)
        {
            len += timeLine.timeLine[i].interval;
        }

        return len;
    }

}
