/*
 * Moves every child of this object along an escalator profile: a flat run, an arc, a straight
 * slope, a mirrored arc and a top flat run, all in local x (run) and y (height). SetParameter
 * derives the segment sizes from angle, radius, height and length. Update then advances a shared
 * looping timer, gives each child an evenly spaced phase offset, and converts each child's
 * fraction of the loop into a position with GetLocalPosition. SetStepPos places, rotates and
 * scales the children once, and the editor gizmo draws the same path in world space.
 */
using UnityEngine;


/// <summary>
/// エスカレータ・エレベータを作る
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Escalator")]
public class LANRIVEL_Escalator : MonoBehaviour
{
    /// <summary>
    /// method1 spaces the steps evenly along the path length, and method2 moves them evenly in
    /// horizontal distance.
    /// </summary>
    public enum MethodCode
    {
        method1,
        method2
    }

    /// <summary>
    /// ステップ一つ一つを表す立方体を設定。
    /// 子供として登録してもらいます。
    /// </summary>
    public Transform stepTrans;

    public MethodCode method = MethodCode.method1;

    /// <summary>
    /// 曲がってる部分の角度を設定
    /// </summary>
    public float angle = 30.0f;

    /// <summary>
    /// 直線部分の距離を設定
    /// </summary>
    public float length = 1.0f;

    /// <summary>
    /// 曲がってる部分の半径を設定
    /// </summary>
    public float radius = 2.0f;

    /// <summary>
    /// 全体の高さを設定
    /// </summary>
    public float height = 6.0f;

    /// <summary>
    /// 動く速度を設定
    /// </summary>
    public float moveSpeed = 0.5f;

    /// <summary>
    /// ステップ数（次登録するTransformの数）
    /// </summary>
    public int stepCount = 36;

    /// <summary>
    /// ステップ一つ一つのスケールを決定する
    /// </summary>
    public Vector3 stepScale = Vector3.one;

    /// <summary>
    /// ステップ一つ一つの回転
    /// </summary>
    public Vector3 stepRot = Vector3.zero;


    ///////
    // Local Variable
    ///////
    private float H1, L1, W1, H2, L2, W2;
    /// <summary>
    /// Path length of the whole profile: two flat runs, two arcs and the slope.
    /// </summary>
    private float totalLength;
    /// <summary>
    /// Horizontal extent of the whole profile, used by method2.
    /// </summary>
    private float totalWidth;

    ////////
    // private method
    ///////
    private float loopTime
    {
        get
        {
            // One loop is the time to cover the whole path at moveSpeed. With the defaults,
            // totalLength is about 15.02, so the loop takes about 30 s. A negative speed gives the
            // same duration.
            if (method == MethodCode.method1)
            {
                return Mathf.Abs(totalLength / moveSpeed);
            }
            else if (method == MethodCode.method2)
            {
                return Mathf.Abs(totalWidth / moveSpeed);
            }
            else throw new System.NotImplementedException();
        }
    }

    /////
    // Getter / Setter
    /////
    /// <summary>
    /// エスカレータの直線部分の距離
    /// </summary>
    public float TotalLength
    {
        get { return totalLength; }
    }

    /// <summary>
    /// エスカレータの横幅の距離
    /// </summary>
    public float TotalWidth
    {
        get { return totalWidth; }
    }

    private float time = 0.0f;

    void Start()
    {
        SetParameter();
    }

    void Update()
    {
        // A speed of zero is skipped here, so no loop time is ever divided by it.
        if (moveSpeed == 0) return;

        // Recomputing every frame lets changes to the shape fields take effect while playing.
        SetParameter();

        time += Time.deltaTime;
        if (time > loopTime)
        {
            time -= loopTime;
        }

        // set forward
        for (int i = 0; i < transform.childCount; i++)
        {
            // The offset can push the phase past one loop; a single subtraction is enough because
            // both terms are at most loopTime.
            float tempTime = time + loopTime * GetInitialPos(i);
            if (tempTime > loopTime)
            {
                tempTime -= loopTime;
            }

            float tempPercentage = tempTime / loopTime;
            // Negative speeds run the same path backwards by mirroring the fraction.
            if (moveSpeed < 0) tempPercentage = 1 - tempPercentage;

            Vector3 position = GetLocalPosition(tempPercentage);
            transform.GetChild(i).localPosition = position;
        }
    }

    // draw spline
    void OnDrawGizmosSelected()
    {
        // Also set here, so the path is drawn in the editor before Start has run.
        SetParameter();
        // This local value hides the stepCount field; the gizmo always samples 1000 segments.
        int stepCount = 1000;
        Vector3[] points = new Vector3[stepCount + 1];
        for (int i = 0; i < stepCount + 1; ++i)
        {
            float percentage = (i * (1.0f / stepCount));
            // GetWorldPosition recomputes the path from the fields, so the gizmo shows the current
            // shape.
            points[i] = GetWorldPosition(percentage);
        }

        // draw spline
        for (int i = 0; i < stepCount; ++i)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(points[i], points[i + 1]);
        }
    }

    public void SetParameter()
    {
        // Worked numbers for the defaults (angle 30, radius 2, height 6, length 1): H1 ≈ 0.268, L1
        // ≈ 1.047, W1 = 1.0, H2 ≈ 5.464, L2 ≈ 10.93, W2 ≈ 9.464.
        float tempAngle = (angle / 180.0f) * Mathf.PI;

        // The arc rises H1 over run W1 and has length L1. The slope then takes the remaining
        // height H2 at the arc's end angle.
        H1 = radius * (1 - Mathf.Cos(tempAngle));
        L1 = (2.0f * radius * Mathf.PI / 360.0f) * angle;
        W1 = radius * Mathf.Sin(tempAngle);

        H2 = height - H1 * 2;
        L2 = H2 / Mathf.Sin(tempAngle);
        W2 = L2 * Mathf.Cos(tempAngle);

        totalLength = L1 * 2 + L2 + length * 2;
        totalWidth = W1 * 2 + W2 + length * 2;
    }

    /// <summary>
    /// percentageの値によりエスカレータのローカル座標を返します。
    /// percentageの値は（０～１）の間で指定して下さい。
    /// </summary>
    /// <param name="percentage"></param>
    public Vector3 GetLocalPosition(float percentage)
    {
        // Both variants reject fractions outside 0 to 1 with an exception.
        if (method == MethodCode.method1)
        {
            return GetLocalPosition1(percentage);
        }
        else if (method == MethodCode.method2)
        {
            return GetLocalPosition2(percentage);
        }
        else throw new System.NotImplementedException();
    }

    private Vector3 GetLocalPosition1(float percentage)
    {
        if (percentage < 0 || percentage > 1) throw new System.Exception("値が範囲外です。０～１の間で指定して下さい。");

        float toPos = 0, heightPos = 0;

        // Breakpoints are the cumulative fractions of totalLength at the end of each segment, so
        // steps move at constant speed along the path.
        float tempPer1 = length / totalLength;
        float tempPer2 = (length + L1) / totalLength;
        float tempPer3 = (length + L1 + L2) / totalLength;
        float tempPer4 = (length + L1 * 2 + L2) / totalLength;

        if (percentage < tempPer1)
        {
            toPos = length * (percentage / tempPer1);
            heightPos = 0;
        }
        else if (percentage < tempPer2)
        {
            // Within the arc, the angle grows linearly from 0 to angle. Both toPos and heightPos
            // follow a circle of the given radius.
            float tempAngle = angle / (tempPer2 - tempPer1) * (percentage - tempPer1);
            toPos = length + radius * Mathf.Sin(tempAngle / 180.0f * Mathf.PI);
            heightPos = radius * (1 - Mathf.Cos(tempAngle / 180.0f * Mathf.PI));
        }
        else if (percentage < tempPer3)
        {
            // Because the profile is symmetric, 1 - 2 * tempPer2 equals L2 / totalLength, so temp
            // runs from 0 to 1 over the slope.
            float temp = (percentage - tempPer2) / (1 - (tempPer2 * 2));
            toPos = length + W1 + W2 * temp;
            heightPos = H1 + H2 * temp;
        }
        else if (percentage < tempPer4)
        {
            // The angle counts down from angle to 0 as the fraction nears tempPer4, so the upper
            // arc bends back to level.
            float tempAngle = angle / (tempPer4 - tempPer3) * (tempPer4 - percentage);
            toPos = length + (W1 * 2 + W2) - radius * Mathf.Sin(tempAngle / 180.0f * Mathf.PI);
            heightPos = H1 * 2 + H2 - radius * (1 - Mathf.Cos(tempAngle / 180.0f * Mathf.PI));
        }
        else
        {
            // Since 1 - tempPer4 equals length / totalLength, this walks the top flat run from its
            // start to its end.
            toPos = length + W1 * 2 + W2 + (length / (1 - tempPer4)) * (percentage - tempPer4);
            heightPos = height;
        }

        return new Vector3(toPos, heightPos, 0);
    }

    private Vector3 GetLocalPosition2(float percentage)
    {
        if (percentage < 0 || percentage > 1) throw new System.Exception("値が範囲外です。０～１の間で指定して下さい。");

        // Here x always moves linearly with the fraction, and only the height is taken from the
        // segments.
        float toPos = totalWidth * percentage, heightPos = 0;

        // These breakpoints are fractions of totalWidth. Within the arcs, the angle is
        // interpolated linearly in horizontal distance.
        float tempPer1 = length / totalWidth;
        float tempPer2 = (length + W1) / totalWidth;
        float tempPer3 = (length + W1 + W2) / totalWidth;
        float tempPer4 = (length + W1 * 2 + W2) / totalWidth;

        if (percentage < tempPer1)
        {
            heightPos = 0;
        }
        else if (percentage < tempPer2)
        {
            float tempAngle = angle / (tempPer2 - tempPer1) * (percentage - tempPer1);
            heightPos = radius * (1 - Mathf.Cos(tempAngle / 180.0f * Mathf.PI));
        }
        else if (percentage < tempPer3)
        {
            float temp = (percentage - tempPer2) / (1 - (tempPer2 * 2));
            heightPos = H1 + H2 * temp;
        }
        else if (percentage < tempPer4)
        {
            float tempAngle = angle / (tempPer4 - tempPer3) * (tempPer4 - percentage);
            heightPos = H1 * 2 + H2 - radius * (1 - Mathf.Cos(tempAngle / 180.0f * Mathf.PI));
        }
        else
        {
            heightPos = height;
        }

        return new Vector3(toPos, heightPos, 0);
    }

    public Vector3 GetWorldPosition(float percentage)
    {
        Vector3 localPos = GetLocalPosition(percentage);
        // Only the object's rotation and position are applied here; its scale is not.
        return transform.rotation * localPos + transform.position;
    }

    /// <summary>
    /// ステップ一つ一つの位置を設定
    /// </summary>
    public void SetStepPos()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            float initial = GetInitialPos(i);
            Vector3 localPos = GetLocalPosition(initial);
            t.localPosition = localPos;
            // Rotation and scale are set only here. Update later changes only the children's
            // positions.
            t.localRotation = Quaternion.Euler(stepRot);
            t.localScale = stepScale;
        }
    }

    /// <summary>
    /// 初期化の時のpercentgeを返す
    /// </summary>
    private float GetInitialPos(int index)
    {
        // Spreads the children over 0 to 1 inclusive. With 5 children the fractions are 0, 0.25,
        // 0.5, 0.75 and 1, and a single child sits at 0.
        return transform.childCount == 1 ? 0 : (1.0f / (transform.childCount - 1)) * index;
    }
}
