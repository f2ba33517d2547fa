/*
 * Shared base for anything that follows a traffic signal: it holds the colour codes, a starting
 * colour and the current colour. Subclasses apply a colour through SetStatus.
 */
using UnityEngine;

/// <summary>
/// 信号機のベースコンポーネント
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Traffic Light Base")]
public abstract class LANRIVEL_TrafficLightBase : MonoBehaviour
{
    /// <summary>
    /// Neither subclass reacts to NONE beyond recording it.
    /// </summary>
    public enum ColorCode
    {
        BLUE,
        RED,
        YELLOW,
        NONE
    }

    /// <summary>
    /// 初期値の状態
    /// </summary>
    public ColorCode initialStatus;

    // 現在の状態
    protected ColorCode _currentStatus;

    public ColorCode CurrentStatus
    {
        get { return _currentStatus; }
        // Assigning here only changes the stored value; nothing is repainted or switched, unlike
        // SetStatus.
        set { _currentStatus = value; }
    }

    public abstract void SetStatus(ColorCode code);
}
