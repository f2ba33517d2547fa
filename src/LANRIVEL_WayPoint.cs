/*
 * Serializable path point with a local position, a speed, a flag about overriding the speed, and a
 * Length that other code assigns.
 */
using UnityEngine;

[System.Serializable]
public class LANRIVEL_WayPoint
{
    /////////
    // Public
    /////////
    public Vector3 localPosition = new Vector3();
    public float speed = 10.0f;
    public bool isOverWriteSpeed = false;

    /////////
    // Private
    /////////
    private float _length = 0.0f;

    /////////
    // Getter/Setter
    /////////
    public float Length
    {
        get { return _length; }
        set { _length = value; }
    }

    /////////
    // Constructor
    /////////
    public LANRIVEL_WayPoint(float x, float y, float z)
    {
        // Only the position is set here; speed keeps its default of 10.
        localPosition = new Vector3(x, y, z);
    }
}
