using UnityEngine;

/// <summary>
/// 車を走らせる
/// </summary>
[AddComponentMenu("Scripts (LANRIVEL)/Objects/Car Drive")]
public class LANRIVEL_CarDrive : MonoBehaviour
{
    // 車のコントローラー
    LANRIVEL_CarController controller;

    /// <summary>
    /// ハンドルを切る速さ
    /// </summary>
    public float steeringSpeed = 5.0f;

    /// <summary>
    /// 駆動力の最大値
    /// </summary>
    public float maxMotorTorque = 50f;

    /// <summary>
    /// ブレーキ力の強さ
    /// </summary>
    public float brakeTorque = 50f;

    // Use this for initialization
    void Start()
    {
        // LANRIVEL_CarController must be on the same GameObject.
        controller = GetComponent<LANRIVEL_CarController>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // 左
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. Left wins if both arrows
            // are held, and releasing both snaps steering back to 0.
            controller.SteeringAngle -= steeringSpeed * Time.deltaTime;
        }
        // 右
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            controller.SteeringAngle += steeringSpeed * Time.deltaTime;
        }
        // 切り替え
        else
        {
            controller.SteeringAngle = 0;
        }

        // 前進
        if (Input.GetKey(KeyCode.W))
        {
            // Torque grows by 1 per physics step, not per second: at a 0.02 s step, reaching 50
            // takes one second. Releasing both W and S resets it to 0.
            controller.MotorTorque += 1;
            if (controller.MotorTorque > maxMotorTorque)
            {
                controller.MotorTorque = maxMotorTorque;
            }

        }
        // 後退
        else if (Input.GetKey(KeyCode.S))
        {
            controller.MotorTorque -= 1;
            if (controller.MotorTorque < -maxMotorTorque)
            {
                controller.MotorTorque = -maxMotorTorque;
            }
        }
        // 切り替え
        else
        {
            controller.MotorTorque = 0;
        }

        // ブレーキ
        if (Input.GetKey(KeyCode.Space))
        {
            // The brake is at full strength while Space is held and zero otherwise.
            controller.BrakeTorque = brakeTorque;
        }
        // 切り替え
        else
        {
            controller.BrakeTorque = 0;
        }
    }
}
