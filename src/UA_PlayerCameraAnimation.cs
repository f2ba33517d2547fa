using UnityEngine;

[RequireComponent(typeof(UA_PlayerController))]
public class UA_PlayerCameraAnimation : MonoBehaviour {

	Animation CurrentAnimation;
	float CurrentSpeed;
	bool DriveMode;

	Vector3 MovingPos;
	Quaternion MovingRot;
	/// <summary>
	/// the position camera will forcus on in the JumpTo mode
	/// </summary>
	Transform TargetTransform;
	UA_PlayerController pc;

	Vector3 PreviousPos;

	Quaternion PreviousRot;
	
	/// <summary>
	/// Reverse the play direction of the animation. The camera will 
	/// return to the original position. This is only valid when
	/// DriveMode=true when PlayAnimation
	/// </summary>
	public void ReverseAnimation() {
		TargetTransform = null;
		// Negating the stored speed plays the current clip backward from where it is.
		if (CurrentAnimation != null)
		{                
			CurrentAnimation[CurrentAnimation.clip.name].speed = -CurrentSpeed;                
		}
	}       
	
	/// <summary>
	/// Pause the animation
	/// </summary>
	public void PauseAnimation() {
		if (CurrentAnimation != null)
		{
			CurrentAnimation[CurrentAnimation.clip.name].speed = 0;                
		}
		
	}
	
	/// <summary>
	/// Play the animation
	/// </summary>
	public void PlayAnimation()
	{
		TargetTransform = null;
		if (CurrentAnimation != null)
		{
			CurrentAnimation[CurrentAnimation.clip.name].speed = CurrentSpeed;
		}
	}
	
	/// <summary>
	/// Play the animation
	/// </summary>
	/// <param name="anim"></param>
	/// <param name="speed"></param>
	/// <param name="driveMode">
	/// if this value is true, the camera position is independent from the camera object. setting transform will have no effect.
	/// The camera position of the animation will be automatically applied, which is useful when creating a car or other cameras 
	/// which moves outside of character. But it's not so useful when the camera is associated with the character 
	/// instead of a car-- in that case the player's character also moves when animation happens and it's so dizzy.
	/// 
	/// if this value is false, the camera position is dependent on the camera object, that means you can chage camera position anytime.
	/// The position of the animation where the camera will forcus on is the center of the camera position, 
	/// where the character position.
	/// </param>
	public void PlayAnimation(Animation anim,float speed = 1, bool driveMode = false)
	{
		TargetTransform = null;
		CurrentAnimation = anim;
		CurrentSpeed = speed;
		
		// The clip name must match the Animation's default clip, or the indexer fails.
		CurrentAnimation[CurrentAnimation.clip.name].speed = speed; //anim speed
		
		CurrentAnimation.Rewind();
		CurrentAnimation.Play();
		DriveMode = driveMode;
		
		// Stores the start pose so drive mode can apply only the change per frame.
		PreviousPos = AttachObject().position;
		PreviousRot = AttachObject().rotation;
		pc.SetCameraPosition(AttachObject());
	}
   
	/// <summary>
	/// the camera jumps to the position 
	/// </summary>
	/// <param name="t"></param>
	public void JumpTo(Transform t)
	{
		// Starts from the current head pose and glides in OnFrame; a later PlayAnimation cancels
		// it.
		TargetTransform = t;
		MovingPos = pc.HeadTransform.position;
		MovingRot = pc.HeadTransform.rotation;
	}
   
	/// <summary>
	/// returns the position camera will forcus on
	/// </summary>
	/// <returns></returns>
	Transform AttachObject()
	{
		// Returns null when paused, stopped or absent, so OnFrame leaves the camera alone.
		if (CurrentAnimation == null) return null;
		if (CurrentAnimation[CurrentAnimation.clip.name].speed == 0) return null;
		if (CurrentAnimation.isPlaying == false) return null;
		// The first child, when present, is the camera mount; otherwise the animated object
		// itself.
		if(CurrentAnimation.transform.childCount==0){
			return CurrentAnimation.transform;
		}
		return CurrentAnimation.transform.GetChild(0);
	}
   
	// Use this for initialization
	void Start () {
		pc = GetComponent<UA_PlayerController>();
	}
   
	/// <summary>
	/// Not a Unity message; whoever owns the camera must call it each frame.
	/// </summary>
	public void OnFrame()
	{
		// Skipped while paused so the lerp below does not run on a zero deltaTime.
		if (Time.timeScale == 0) return;
		Transform t = AttachObject();
		if (t != null)
		{
			if (DriveMode)
			{
				// Briefly parents the player to the animated object at its previous pose, then
				// moves that object to its new pose, so the player takes on only this frame's
				// change and keeps its own offset.
				Transform originalParent = pc.transform.parent;
				Vector3 newPos = t.position;
				Quaternion newRot = t.rotation;
				t.position = PreviousPos;
				t.rotation = PreviousRot;
				
				pc.transform.parent = t;
				pc.ResetLocalPosition();
				t.position = newPos;
				t.rotation = newRot;
				pc.transform.parent = originalParent;
				
				PreviousPos = t.position;
				PreviousRot = t.rotation;
			}
			else
			{
				pc.SetCameraPosition(t);
			}
           
		}
		if (TargetTransform != null)
		{
			// Closes about 4*deltaTime of the gap each frame, e.g. 6.7% at 60 fps.
			MovingPos = Vector3.Lerp(MovingPos, TargetTransform.position, 4 * Time.deltaTime);                
			MovingRot = Quaternion.Slerp(MovingRot, TargetTransform.rotation, 4 * Time.deltaTime);
			if ((MovingPos - TargetTransform.position).magnitude < 0.03f)
			{
				// Euler differences jump across 0/360, so snapping may wait until both angles
				// agree numerically.
				if ((MovingRot.eulerAngles - TargetTransform.rotation.eulerAngles).magnitude < 0.03f)
				{
                   
					MovingPos = TargetTransform.position;
					MovingRot = TargetTransform.rotation;
					TargetTransform = null;
				}
			}
			pc.SetCameraPosition(MovingPos,MovingRot);
		}
	}
}
