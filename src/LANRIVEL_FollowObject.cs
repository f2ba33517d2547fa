/*
 * Each frame, copies a target Transform's position and then its rotation onto this object, axis by
 * axis, leaving any frozen axis at this object's current value; with no target nothing changes.
 */
using UnityEngine;

public class LANRIVEL_FollowObject : MonoBehaviour {

    public Transform target;
    public bool freezeRotX;
    public bool freezeRotY;
    public bool freezeRotZ;
    public bool freezePosX;
    public bool freezePosY;
    public bool freezePosZ;
    /// <summary>
    /// When set, the target's local values, relative to its parent, are applied relative to this
    /// object's parent, for position and rotation alike.
    /// </summary>
    public bool useLocal;

    void Start() {
    }

    void Update() {
        if(target != null) {
            if(useLocal) {
                // Starting from this object's own position keeps frozen axes unchanged; with only
                // freezePosY set, own (1,5,1) and target (4,0,4) give (4,5,4).
                Vector3 newPosition = transform.localPosition;
                if (!freezePosX) newPosition.x = target.localPosition.x;
                if (!freezePosY) newPosition.y = target.localPosition.y;
                if (!freezePosZ) newPosition.z = target.localPosition.z;
                transform.localPosition = newPosition;

            } else {
                Vector3 newPosition = transform.position;
                if (!freezePosX) newPosition.x = target.position.x;
                if (!freezePosY) newPosition.y = target.position.y;
                if (!freezePosZ) newPosition.z = target.position.z;
                transform.position = newPosition;
            } 

            if (useLocal) {
                // Rotation is mixed as Euler angles in degrees, then rebuilt into a quaternion.
                Vector3 newRotation = transform.localRotation.eulerAngles;
                if (!freezeRotX) newRotation.x = target.localRotation.eulerAngles.x;
                if (!freezeRotY) newRotation.y = target.localRotation.eulerAngles.y;
                if (!freezeRotZ) newRotation.z = target.localRotation.eulerAngles.z;
                transform.localRotation = Quaternion.Euler(newRotation);

            } else
            {
                Vector3 newRotation = transform.rotation.eulerAngles;
                if (!freezeRotX) newRotation.x = target.rotation.eulerAngles.x;
                if (!freezeRotY) newRotation.y = target.rotation.eulerAngles.y;
                if (!freezeRotZ) newRotation.z = target.rotation.eulerAngles.z;
                transform.rotation = Quaternion.Euler(newRotation);
            }



        }
    }



}
