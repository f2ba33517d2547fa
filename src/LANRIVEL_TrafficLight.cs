/*
 * Shows a traffic light's colour by swapping materials on three lamp objects. SetStatus records
 * the requested colour and repaints the lamps; it is applied in Awake with the inherited initial
 * status and later by whatever calls it. In BLINK mode, a yellow status does not light the yellow
 * lamp. Instead it starts ExecBlink, which flashes the blue lamp until the status changes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 信号の色を変えるスクリプト
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Traffic Light")]
public class LANRIVEL_TrafficLight : LANRIVEL_TrafficLightBase
{
    /// <summary>
    /// NORMAL lights one of three lamps. BLINK never touches the yellow lamp and shows yellow by
    /// flashing blue.
    /// </summary>
    public enum LightModeCode
    {
        BLINK,
        NORMAL
    }

    /// <summary>
    /// 青に変わる時のマテリアル
    /// </summary>
    public Material blueMaterial;
    /// <summary>
    /// 黄色に変わる時のマテリアル
    /// </summary>
    public Material yellowMaterial;
    /// <summary>
    /// 赤に変わる時のマテリアル
    /// </summary>
    public Material redMaterial;
    /// <summary>
    /// 無効状態のマテリアル
    /// 
    /// 赤と青のトラフィックライトでは、 
    /// 黄色になる時にnoneMaterialを使う
    /// </summary>
    public Material noneMaterial;

    /// <summary>
    /// 青になるオブジェクト
    /// </summary>
    public Transform blueObject;
    /// <summary>
    /// 黄色になるオブジェクト
    /// </summary>
    public Transform yellowObject;
    /// <summary>
    /// 赤になるオブジェクト
    /// </summary>
    public Transform redObject;

    /// <summary>
    /// 黄色モードを設定。
    /// blink、タイムラインの指定に対する黄抜け、点滅の設定。
    /// 通電状態によっては自動的に点滅する挙動の再現に使われる。
    /// NORMAL、通常の信号機のふるまい。
    /// </summary>
    public LightModeCode yellowColorMode = LightModeCode.NORMAL;
    /// <summary>
    /// 点滅間隔を指定
    /// </summary>
    public float blinkInterval = 0.3f;
    /// <summary>
    /// 点灯状態のモニタリング用
    /// 点滅のシミュレートに使う。
    /// </summary>
    private bool isOn_Blink = true;

    /// <summary>
    /// Awake applies the starting colour, so the lamps are set before any Start runs.
    /// </summary>
    void Awake()
    {
        SetStatus(initialStatus);
    }

    /// <summary>
    /// 色状態のセットメソッド
    /// </summary>
    /// <param name="code"></param>
    public override void SetStatus(ColorCode code)
    {
        // While the object is inactive, nothing is recorded or repainted, and StartCoroutine is
        // never reached.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // The status is stored before the repaint, because ExecBlink keeps running only while this
        // value is YELLOW.
        _currentStatus = code;

        if (code == ColorCode.BLUE)
        {
            if (yellowColorMode == LightModeCode.NORMAL)
            {
                blueObject.GetComponent<Renderer>().material = blueMaterial;
                yellowObject.GetComponent<Renderer>().material = noneMaterial;
                redObject.GetComponent<Renderer>().material = noneMaterial;
            }
            else if (yellowColorMode == LightModeCode.BLINK)
            {
                // In BLINK mode, the yellow lamp is left as it was.
                blueObject.GetComponent<Renderer>().material = blueMaterial;
                redObject.GetComponent<Renderer>().material = noneMaterial;
            }
        }
        else if (code == ColorCode.YELLOW)
        {
            // Red goes dark in both modes.
            redObject.GetComponent<Renderer>().material = noneMaterial;
            if (yellowColorMode == LightModeCode.NORMAL)
            {
                blueObject.GetComponent<Renderer>().material = noneMaterial;
                yellowObject.GetComponent<Renderer>().material = yellowMaterial;
            }
            else if (yellowColorMode == LightModeCode.BLINK)
            {
                // Each call starts its own coroutine; it ends by itself at the first check after
                // the status leaves YELLOW.
                StartCoroutine(ExecBlink());
            }
        }
        else if (code == ColorCode.RED)
        {
            if (yellowColorMode == LightModeCode.NORMAL)
            {
                blueObject.GetComponent<Renderer>().material = noneMaterial;
                yellowObject.GetComponent<Renderer>().material = noneMaterial;
                redObject.GetComponent<Renderer>().material = redMaterial;
            }
            else if (yellowColorMode == LightModeCode.BLINK)
            {
                blueObject.GetComponent<Renderer>().material = noneMaterial;
                redObject.GetComponent<Renderer>().material = redMaterial;
            }
        }
    }

    /// <summary>
    /// Alternates the blue lamp between blueMaterial and noneMaterial every blinkInterval seconds.
    /// isOn_Blink is kept between runs, so a new blink continues from the last phase.
    /// </summary>
    private IEnumerator ExecBlink()
    {
        while (_currentStatus == ColorCode.YELLOW)
        {
            if (isOn_Blink)
            {
                blueObject.GetComponent<Renderer>().material = noneMaterial;
                isOn_Blink = false;
            }
            else
            {
                blueObject.GetComponent<Renderer>().material = blueMaterial;
                isOn_Blink = true;
            }

            yield return new WaitForSeconds(blinkInterval);
        }
    }
}
