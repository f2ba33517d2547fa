/*
 * Pairs a list of signal-following components with the sequence of timed colour phases they share.
 * Init sums the phase intervals into TotalTime, which must be called before TotalTime is read.
 */
using UnityEngine;

/// <summary>
/// タイムライン
/// </summary>
[System.Serializable]
public class LANRIVEL_TrafficLightTimeLine
{
    public LANRIVEL_TrafficLightBase[] trafficLights;

    public LANRIVEL_TrafficLightStatus[] timeLine;

    private float _totalTime = 0;

    public float TotalTime
    {
        get { return _totalTime; }
    }

    /// <summary>
    /// totalTimeを計算する
    /// </summary>
    public void Init()
    {
        // With no phases, TotalTime keeps its earlier value, which is 0 unless Init ran before.
        if (timeLine == null)
        {
            Debug.Log("TimeLineが初期化に失敗しました。");
            return;
        }
        // Reset first so that calling Init again does not add onto the previous total.
        _totalTime = 0;

        for (int i = 0; i < timeLine.Length; i++)
        {
            _totalTime += timeLine[i].interval;
        }
    }
}
