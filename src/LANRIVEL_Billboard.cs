/*
 * Each frame, turns every visible child of this object toward the main camera around the vertical
 * axis only, then adds a fixed rotation offset.
 */
using UnityEngine;

/// <summary>
/// カメラの方向にオブジェクトを向かわせる
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Bill Board")]
public class LANRIVEL_Billboard : MonoBehaviour
{
    /// <summary>
    /// ビルボードの傾きのオフセットを設定する
    /// </summary>
    public float XRot, YRot, ZRot;

    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform trans = transform.GetChild(i);
            if (!trans.GetComponent<Renderer>().isVisible)
            {
                continue;
            }

            // Using the child's own height as the target's y keeps the child upright, so it turns
            // only around y.
            trans.LookAt(new Vector3(Camera.main.transform.position.x, trans.position.y, Camera.main.transform.position.z));
            // The offset is applied after LookAt, in the child's local space.
            trans.Rotate(new Vector3(XRot, YRot, ZRot));
        }
    }
}
