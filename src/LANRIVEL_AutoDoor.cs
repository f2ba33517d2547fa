using UnityEngine;

/// <summary>
/// 自動ドアを実現するスクリプト
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Auto Door")]
public class LANRIVEL_AutoDoor : MonoBehaviour
{
    public enum direction
    {
        X,
        Y,
        Z
    }

    /// <summary>
    /// ドアのTransformを設定
    /// </summary>
    public Transform doorTrans;
    /// <summary>
    /// 移動距離
    /// </summary>
    public float MoveQuantity = 1.0f;
    /// <summary>
    /// 開く速度
    /// </summary>
    public float OpenSpeed = 0.2f;
    /// <summary>
    /// 挙動の向き
    /// </summary>
    public direction moveDirection;


    ////////
    // private
    ///////
    private bool bInside;
    private float CurrentOpen = 0;
    private Vector3 orgPos;

    void Start()
    {
        if (doorTrans)
        {
            // The closed position is captured once at Start, so the door must be closed then.
            orgPos = doorTrans.localPosition;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Only a collider whose GameObject is named exactly "Player" counts, and these events need
        // a trigger collider on this object.
        if (col.name == "Player") bInside = true;
    }

    void OnTriggerExit(Collider col)
    {
        if (col.name == "Player") bInside = false;
    }

    void Update()
    {
        if (!doorTrans)
        {
            return;
        }

        if (bInside)
        {
            if (CurrentOpen != MoveQuantity)
            {
                // Opening is clamped to 0..MoveQuantity; at the defaults, 1 / 0.2 gives five
                // seconds to open fully.
                CurrentOpen = Mathf.Min(CurrentOpen + OpenSpeed * Time.deltaTime, MoveQuantity);
            }
        }
        else
        {
            if (CurrentOpen != 0)
            {
                CurrentOpen = Mathf.Max(0, CurrentOpen - OpenSpeed * Time.deltaTime);
            }
        }

        if (moveDirection == direction.X)
        {
            // The offset along the door's own axis, in its parent's space, is added to the stored
            // closed position each frame, so movement does not accumulate.
            doorTrans.localPosition = orgPos + doorTrans.localRotation * Vector3.right * CurrentOpen;
        }
        else if (moveDirection == direction.Y)
        {
            doorTrans.localPosition = orgPos + doorTrans.localRotation * Vector3.up * CurrentOpen;
        }
        else if (moveDirection == direction.Z)
        {
            doorTrans.localPosition = orgPos + doorTrans.localRotation * Vector3.forward * CurrentOpen;
        }
    }
}
