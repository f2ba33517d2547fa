/*
 * Drives up to three clock hands from the system's local time, rotating each assigned hand about
 * one chosen local axis. Update redraws the hands only when the wall-clock second has changed, and
 * SetAngle swaps the chosen Euler component while keeping the other two.
 */
using UnityEngine;
using System;

/// <summary>
/// アナログ時計を実現するスクリプト
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Clock/Analog Clock")]
public class LANRIVEL_AnalogClock : MonoBehaviour
{
    public enum Axis
    {
        X,
        Y,
        Z
    }
    public Transform hourHand;
    public Transform minuteHand;
    public Transform secondHand;
    public Axis axis = Axis.Y;
    private int tempSec = 0;

    void Update()
    {
        DateTime time = DateTime.Now;

        // Comparing against the last drawn second means the hands move once per second, not every
        // frame.
        if (tempSec != time.Second)
        {
            int h = time.Hour;
            // Hour 13 becomes 1. Hour 0 stays 0, and hour 12 gives 360 degrees, which is the same
            // pose as 0.
            if (h > 12) h -= 12;

            int m = time.Minute;
            int s = time.Second;

            if (hourHand != null)
            {
                // The hour hand also advances with the minutes: at 3:30, 30 * 3 + 30 * 0.5 = 105
                // degrees.
                float angle = (360.0f / 12) * h + (360.0f / 12) * (m / 60.0f);
                SetAngle(hourHand, angle);
            }


            if (minuteHand != null)
            {
                float angle = (360.0f / 60) * m + (360.0f / 60) * (s / 60.0f);
                SetAngle(minuteHand, angle);
            }

            if (secondHand != null)
            {
                float angle = (360.0f / 60) * s;
                SetAngle(secondHand, angle);
            }

            tempSec = time.Second;
        }
    }

    void SetAngle(Transform t, float angle)
    {
        // The current Euler angles are read back so only the selected axis is overwritten.
        Vector3 currentRot = t.localRotation.eulerAngles;
        if (axis == Axis.X)
        {
            t.localRotation = Quaternion.Euler(angle, currentRot.y, currentRot.z);
        }
        else if (axis == Axis.Y)
        {
            t.localRotation = Quaternion.Euler(currentRot.x, angle, currentRot.z);
        }
        else if (axis == Axis.Z)
        {
            t.localRotation = Quaternion.Euler(currentRot.x, currentRot.y, angle);
        }
    }
}
