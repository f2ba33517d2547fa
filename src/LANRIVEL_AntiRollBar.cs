/*
 * Each physics step, pushes the two wheels of one axle up and down in opposite directions in
 * proportion to how far apart their suspension travel is, which resists body roll; the Rigidbody
 * must be on this same object.
 */
using UnityEngine;


[AddComponentMenu ("Scripts (LANRIVEL)/AI/Anti Roll Bar")]
public class LANRIVEL_AntiRollBar: MonoBehaviour{
	public WheelCollider WheelL;
	public WheelCollider WheelR;
	public float AntiRoll = 5000.0f;

	void FixedUpdate ()
	{
		WheelHit hit;
		
		float travelL = 1.0f;
		float travelR = 1.0f;
		 
		bool groundedL = WheelL.GetGroundHit (out hit);
		if (groundedL)
		{
			// Travel is the fraction of suspension extension, from the hit's local height below
			// the wheel centre minus the radius. A wheel that is off the ground keeps 1 and gets
			// no force. Example: left 0.3, right 0.7 and AntiRoll 5000 give -2000, so the left
			// wheel is pushed +2000 along its up and the right wheel -2000.
			travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;
		}
		
		bool groundedR = WheelR.GetGroundHit (out hit);
		if (groundedR)
		{
			travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;
		}
		
		float AntiRollForce = (travelL - travelR) * AntiRoll;
		
		if (groundedL)
		{
			GetComponent<Rigidbody>().AddForceAtPosition (WheelL.transform.up * -AntiRollForce, WheelL.transform.position);
		}
		
		if (groundedR)
		{
			GetComponent<Rigidbody>().AddForceAtPosition (WheelR.transform.up * AntiRollForce, WheelR.transform.position);
		}
	}
}
