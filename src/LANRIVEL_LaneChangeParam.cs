/*
 * Serializable settings deciding whether a car may change lanes, how often, and within which
 * radius.
 */
using System;
using UnityEngine;

[Serializable]
public class LANRIVEL_LaneChangeParam
{
	public bool laneChange = false;
	public float Frequency = 10.0f; //---車線変更事象の発生周波数（1000m走行で何回くらいランチェンが発生するか）
	public float SearchRadius = 10.0f;//---車線変更可能レーンの探索半径（この距離内の全レーンを候補として車線変更先を決める）
}
