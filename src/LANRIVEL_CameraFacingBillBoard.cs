/*
 * Each frame, sets every visible child that has a renderer to the main camera's facing direction,
 * reversed.
 */
using UnityEngine;

/// <summary>
/// カメラの方向にオブジェクトを向かわせる。
/// なぜか違う方向に（横向きに）向くので、 
/// BillBoardより使われない。
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/CameraFacingBillBoard")]
public class LANRIVEL_CameraFacingBillBoard : MonoBehaviour
{
    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform trans = transform.GetChild(i);
            if (!trans.GetComponent<Renderer>() || !trans.GetComponent<Renderer>().isVisible)
            {
                continue;
            }

            // This copies the camera's direction rather than aiming at the camera's position, so
            // all children stay parallel to the view plane.
            trans.rotation = Quaternion.LookRotation(Camera.main.transform.forward * -1);
        }
    }
}
