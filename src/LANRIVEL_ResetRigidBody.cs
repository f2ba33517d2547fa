/*
 * Moves listed Rigidbody objects back to their start positions a set delay after they enter this
 * object's trigger. Start records each target's position and gives it a countdown. OnTriggerEnter
 * starts the countdown, Update runs it down, and ResetObject clears the velocities and restores
 * the position.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Collider))]
public class LANRIVEL_ResetRigidBody : MonoBehaviour
{
		public List<Transform> targetList;
		private Vector3[]	resetPosition;
		private float[] _resetCount;
		public float resetWaitTime = 3f;
    
		void Start ()
		{
				GetComponent<Collider>().isTrigger = true;
				_resetCount = new float[targetList.Count];
				for (int i = 0; i < _resetCount.Length; i++) {
						_resetCount [i] = 0f;
				}
		
				resetPosition = new Vector3[targetList.Count];
				for (int i = 0; i < resetPosition.Length; i++) {
						resetPosition [i] = targetList [i].position;
				}
		}
    
		void Update ()
		{
				for (int i = 0; i < _resetCount.Length; i++) {
						if (_resetCount [i] > 0f) {
								_resetCount [i] -= Time.deltaTime;
								if (_resetCount [i] < 0f) {
										ResetObject (i);
								}
						}
				}
		}
    
		void OnTriggerEnter (Collider other)
		{
				// Only a Transform that is itself in targetList matches, so a collider on a child
				// of a target gives -1 and is ignored.
				int index = targetList.IndexOf (other.transform);
				if (other.GetComponent<Rigidbody>() != null && index != -1) {
						// Entering again during a countdown restarts the full wait.
						_resetCount [index] = resetWaitTime;
				}
		}
    
		private void ResetObject (int index)
		{
				Transform t = targetList [index];
				t.GetComponent<Rigidbody>().velocity = Vector3.zero;
				t.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				t.position = resetPosition [index];
		}
}
