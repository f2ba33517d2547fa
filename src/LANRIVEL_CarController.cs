/*
 * Drives a four-wheel car through WheelCollider properties. Motor and brake torque go to every
 * wheel, and steering is clamped and applied to the front pair. FixedUpdate spins and yaws the
 * visible tyre meshes to match the colliders. Start requires all eight wheel and tyre references
 * and can lower the Rigidbody's centre of mass to front-axle height. An optional label above the
 * car shows values read from the front-left wheel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
[AddComponentMenu("Scripts (LANRIVEL)/AI/Car Controller")]
public class LANRIVEL_CarController : MonoBehaviour
{
	public bool DrawGuiText = false;
	public bool isModifyCenterMass = true;

	public float Speed
	{
		get
		{
			// Linear speed in m/s from the front-left wheel: circumference times revolutions per
			// second, e.g. radius 0.35 at 300 rpm gives about 11 m/s.
			return wh_FL.radius * 2 * Mathf.PI * wh_FL.rpm / 60f;
		}
	}
	public float MotorTorque
	{
		get
		{
			// Read from the rear-left wheel alone, while the setter writes all four.
			return wh_RL.motorTorque;
		}
		set
		{
			foreach(var wheel in Wheel)
			{
				wheel.motorTorque = value;
			}
		}
	}
	public float BrakeTorque
	{
		get
		{
			return wh_FL.brakeTorque;
		}
		set
		{
			foreach(var wheel in Wheel)
			{
				wheel.brakeTorque = value;
			}
		}
	}
	public float maxSteeringAngle = 30;
	public float SteeringAngle
	{
		get
		{
			return wh_FL.steerAngle;
		}
		set
		{
			// Clamped to ±maxSteeringAngle; with the default 30, a request of 45 becomes 30 and
			// -50 becomes -30. Only the front wheels steer.
			var new_angle = value;
			if( new_angle > maxSteeringAngle )
			{
				new_angle = maxSteeringAngle;
			}
			if( new_angle < -maxSteeringAngle )
			{
				new_angle = -maxSteeringAngle;
			}
			wh_FL.steerAngle = new_angle;
			wh_FR.steerAngle = new_angle;
		}
	}
	public Vector3 TireCenterFront
	{
		get
		{
			return ( wh_FL.transform.position + wh_FR.transform.position ) / 2f;
		}
	}
	public Vector3 TireCenterRear
	{
		get
		{
			return ( wh_RL.transform.position + wh_RR.transform.position ) / 2f;
		}
	}

	/// <summary>
	/// Yields the colliders in the fixed order front-left, front-right, rear-left, rear-right; each
	/// access starts a new iterator.
	/// </summary>
	public IEnumerable<WheelCollider> Wheel
	{
		get
		{
			yield return wh_FL;
			yield return wh_FR;
			yield return wh_RL;
			yield return wh_RR;
		}
	}

	public WheelCollider wh_FL;
	public WheelCollider wh_FR;
	public WheelCollider wh_RL;
	public WheelCollider wh_RR;
	public Transform ti_FL;
	public Transform ti_FR;
	public Transform ti_RL;
	public Transform ti_RR;
	private float distToGround;
	private Transform ti_FL_Parent;
	private Transform ti_FR_Parent;

	void Start()
	{
		if( !wh_FL || !wh_FR || !wh_RL || !wh_RR )
		{
			throw new Exception( "Wheel Colliderが設定されていません。" + this.transform.name );
		}
		if(!ti_FL||!ti_FR||!ti_RL||!ti_RR)
		{
			throw new Exception( "Tyreが設定されていません。" );
		}

		// The parents of the front tyres are cached because steering yaws them, leaving each tyre
		// free to spin about its own axis.
		ti_FL_Parent = ti_FL.parent;
		ti_FR_Parent = ti_FR.parent;

		if( isModifyCenterMass )
		{
			// Moves the centre of mass down by its height above the front tyre centre, so that it
			// sits at that height; e.g. 1.0 against 0.4 lowers it by 0.6.
			var distVal = this.GetComponent<Rigidbody>().worldCenterOfMass.y - TireCenterFront.y;
			this.GetComponent<Rigidbody>().centerOfMass += Vector3.down * distVal;
		}
	}

	void FixedUpdate()
	{
		//---
		ti_FL.RotateAroundLocal( Vector3.left, wh_FL.rpm / 60 * Time.deltaTime * -2 * Mathf.PI );
		ti_FR.RotateAroundLocal( Vector3.left, wh_FR.rpm / 60 * Time.deltaTime * -2 * Mathf.PI );
		ti_RL.RotateAroundLocal( Vector3.left, wh_RL.rpm / 60 * Time.deltaTime * -2 * Mathf.PI );
		ti_RR.RotateAroundLocal( Vector3.left, wh_RR.rpm / 60 * Time.deltaTime * -2 * Mathf.PI );
		//---
		var aFL = ti_FL_Parent.localEulerAngles;
		var aFR = ti_FR_Parent.localEulerAngles;
		// Both front tyre parents take the front-left collider's steer angle; the SteeringAngle
		// setter gives both front colliders the same value.
		aFL.y = wh_FL.steerAngle;
		aFR.y = wh_FL.steerAngle;
		ti_FL_Parent.localEulerAngles = aFL;
		ti_FR_Parent.localEulerAngles = aFR;
	}

	/// <summary>
	/// カーコントローラーの状態を描画
	/// </summary>
	void OnGUI()
	{
		//---非表示なら無効
		if( !DrawGuiText )
		{
			return;
		}

		//---領域内に存在しているか
		var target_pos = transform.position + (Vector3.up * 1.2f);
		var viewport_pos = Camera.main.WorldToViewportPoint( target_pos );
		if( viewport_pos.z < 0 || viewport_pos.x < 0 || viewport_pos.x > 1 || viewport_pos.y < 0 || viewport_pos.y > 1 )
		{
			return;
		}

		//---スクリーン上での座標を求める
		var target_screen_pos = Camera.main.WorldToScreenPoint( target_pos );
		var gui_pos_x = target_screen_pos.x;
		// GUI coordinates start at the top-left and screen coordinates at the bottom-left, so y is
		// flipped.
		var gui_pos_y = Screen.height - target_screen_pos.y;

		//---描画する文字列を求める
		var text = "移動速度：" + this.Speed * 3.6f + "km/h";
		text += "\nモータートルク：" + wh_FL.motorTorque;
		text += "\nブレーキトルク：" + wh_FL.brakeTorque;
		text += "\n角速度：" + wh_FL.rpm;
		text += "\n舵角：" + wh_FL.steerAngle;

		GUI.Label( new Rect( gui_pos_x, gui_pos_y, 200, 150 ), text );
	}

}
