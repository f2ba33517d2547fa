/*
 * On a click of the attached Button, sends the fixed date and time fields to the first UA_SunLight
 * found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UA_SetSunTime : MonoBehaviour
{
    public int Minute;
    public int Year = 2015;
    public int Month = 1;
    public int Day = 1;
    public int Hour = 12;

    // Use this for initialization
    void Start()
    {
        Button b = this.GetComponent<Button>();
        b.onClick.AddListener(SetTime);
    }
    void SetTime()
    {
        UA_SunLight sun = FindObjectOfType<UA_SunLight>();
        sun.SetTime(Year, Month, Day, Hour, Minute);
    }
}
