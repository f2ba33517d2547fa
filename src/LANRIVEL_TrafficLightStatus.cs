using UnityEngine;

/// <summary>
/// 信号機のステータスを設定するスクリプト
/// </summary>
[System.Serializable]
public class LANRIVEL_TrafficLightStatus
{
    /// <summary>
    /// 状態変化の時間間隔
    /// </summary>
    public float interval;

    /// <summary>
    /// その後の状態
    /// </summary>
    public LANRIVEL_TrafficLightBase.ColorCode code;

}
