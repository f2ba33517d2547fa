/*
 * Holds a car near DesiredSpeed by stepping motor and brake torque a little each frame instead of
 * computing them. Update keeps a rolling average of recent speed changes as its acceleration
 * estimate, caps the target while steering, then either raises torque toward maxAcceleration or
 * brakes. Torque is written only to wheels touching the ground, while the stored value changes
 * regardless.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent (typeof(LANRIVEL_CarController))]
[AddComponentMenu("Scripts (LANRIVEL)/AI/Car Speed Controller")]
public class LANRIVEL_CarSpeedController : MonoBehaviour
{
	/// <summary>
	/// 目標速度
	/// </summary>
	public float DesiredSpeed
	{
		get
		{
			return this._desiredSpeed;
		}
		set
		{
			this._desiredSpeed = value;
		}
	}
	/// <summary>
	/// 現在速度
	/// </summary>
	public float CurrentSpeed
	{
		get
		{
			// Rigidbody speed in m/s, including vertical and sideways motion, not only wheel
			// speed.
			return this.rigid.velocity.magnitude;
		}
	}

	public float MotorTorque
	{
		get
		{
			return this._motorTorque;
		}
		set
		{
			// Airborne wheels keep their previous torque; the stored value still updates, so later
			// += steps build on it.
			foreach( var wheelCollider in wheels )
			{
				if( wheelCollider.isGrounded )
				{
					wheelCollider.motorTorque = value;
				}
			}
			this._motorTorque = value;
		}
	}

	public float BrakeTorque
	{
		get
		{
			return this._brakeTorque;
		}
		set
		{
			foreach( var wheelCollider in wheels )
			{
				if( wheelCollider.isGrounded )
				{
					wheelCollider.brakeTorque = value;
				}
			}
			this._brakeTorque = value;
		}
	}
	private Rigidbody rigid;
	private LANRIVEL_CarController controller;
	private WheelCollider[] wheels;

	private float _desiredSpeed;

	private float accRate;//---加減速率
	private float prevSpeed;
	private float _brakeTorque;
	private float _motorTorque;
	private bool isLimitSpeed;
	
	public bool isEnabled = true;
	public float maxAcceleration = 20;
	private List<float> speedList = new List<float>();
	private int speedListMaxCount = 10;
	private float powerChangeSpeed = 5;

	void Start()
	{
		//---コンポーネントを取得
		this.rigid = this.GetComponent<Rigidbody>();
		this.controller = this.GetComponent<LANRIVEL_CarController>();
		//---ホイールを取得
		this.wheels = this.GetComponentsInChildren<WheelCollider>();
		// Exactly four wheel colliders must be found under this object, otherwise Start throws.
		if( this.wheels == null || this.wheels.Length != 4 )
		{
			throw new Exception( "WheelColliderが取得できませんでした。" );
		}
		//---トルクを初期化
		foreach( var childWheel in wheels )
		{
			childWheel.brakeTorque = 0;
			childWheel.motorTorque = 0;
		}

		// Going through the properties also zeroes the stored values that the += and -= steps
		// start from.
		this.BrakeTorque = 0;
		this.MotorTorque = 0;

	}

	void Update()
	{
		//---無効または重力が無効なら処理はしない
		if( !this.isEnabled || !this.GetComponent<Rigidbody>().useGravity )
		{
			return;
		}
		//---速度リストが最大値に達している
		if( this.speedList.Count >= this.speedListMaxCount )
		{
			//---古いデータを削除
			this.speedList.RemoveAt( 0 );
		}
		//---速度の変化量を追加
		this.speedList.Add( this.CurrentSpeed - this.prevSpeed );
		//---加減速率を計算
		this.accRate = this.speedList.Average() / Time.deltaTime;

		//---ターゲットスピードが1以下なら減速
		if( this.DesiredSpeed <= 1 )
		{
			this.Do減速();
		}
		else
		{
			//---カーブに入った際の最大速度制限
			var desired_speed = this.DesiredSpeed;
			// Steering over 1 degree either way caps the speed: limit is 5 + 10 × (1 − |angle|/max),
			// e.g. 15 of 30 degrees gives 10 m/s, full lock 5 m/s.
			if( Mathf.Abs( this.controller.SteeringAngle ) > 1f )
			{
				var ratio = 1f - ( Mathf.Abs( this.controller.wh_FL.steerAngle ) / this.controller.maxSteeringAngle );
				var limit_speed = ( 10f * ratio ) + 5f;
				if( desired_speed > limit_speed )
				{
					desired_speed = limit_speed;
					this.isLimitSpeed = true;
				}
				else
				{
					this.isLimitSpeed = false;
				}
			}
			//---現在速度とターゲットスピードの差を求める
			var speed_diff = desired_speed - this.CurrentSpeed;
			//---速度を速くする
			if( speed_diff > 0 )
			{
				this.Do加速();
			}
			//---速度を緩やかにする
			else
			{
				this.Do減速();
			}
		}

		this.prevSpeed = this.CurrentSpeed;
	}

	/// <summary>
	/// 速度を速くする
	/// </summary>
	private void Do加速()
	{
		// The brake is released before driving; motor torque then moves by 5 per frame toward the
		// point where acceleration matches maxAcceleration.
		if( this.BrakeTorque != 0 )
		{
			this.BrakeTorque = 0;
		}
		//---加速度が設定値より低いのでトルクを上げる
		if( this.accRate < this.maxAcceleration )
		{
			this.MotorTorque += this.powerChangeSpeed;
		}
		//---加速度が設定値より高いのでトルクを下げる
		else if( this.accRate > this.maxAcceleration )
		{
			this.MotorTorque -= this.powerChangeSpeed;
		}
	}

	/// <summary>
	/// 速度を緩やかにする
	/// </summary>
	private void Do減速()
	{
		if( this.MotorTorque != 0 )
		{
			// Motor torque drops to zero at once, while brake torque changes gradually.
			this.MotorTorque = 0;
		}
		//---全力ブレーキ(目標速度が-1の場合は即座に停車）
		if( this.DesiredSpeed == -1 )
		{
			// A target of -1 ramps the brake by 25 per frame with no acceleration limit.
			this.BrakeTorque += this.powerChangeSpeed * 5;
		}
		//---目標速度がほぼ０の場合（目標速度を行き過ぎない制御）
		else if( this.DesiredSpeed < 0.1f )
		{
			// Near-zero targets keep adding brake until deceleration exceeds maxAcceleration, then
			// hold it.
			if( this.accRate > -this.maxAcceleration )
			{
				this.BrakeTorque += this.powerChangeSpeed;
			}
		}
		//---減速度が設定値を超えているのでブレーキを弱める
		else if( this.accRate < -this.maxAcceleration )
		{
			// Deceleration beyond the limit eases the brake by 5, otherwise it grows by 5; brake
			// torque has no lower bound here.
			this.BrakeTorque -= this.powerChangeSpeed;
		}
		//---ブレーキを強める（ここが０になると急に加速が始まるので注意）
		else
		{
			this.BrakeTorque += this.powerChangeSpeed;
		}
	}

}
