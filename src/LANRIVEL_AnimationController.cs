/*
 * Configures every clip on the sibling Animation component with the inspector's wrap mode and
 * speed, plays the default clip if isAutoPlay is set, and applies later changes to playSpeed to
 * every clip.
 */
using UnityEngine;

public class LANRIVEL_AnimationController : MonoBehaviour
{
	public WrapMode wrapMode = WrapMode.Loop;
	public bool isAutoPlay = true;
	public float playSpeed = 1.0f;
	
	private Animation anim;
	/// <summary>
	/// Last speed written to the clips; Update compares playSpeed with it so the states are
	/// rewritten only after a change.
	/// </summary>
	private float tempPlaySpeed;
	
	void Start()
	{
		this.anim = this.GetComponent<Animation>();
		this.anim.Stop();
		foreach( AnimationState state in anim )
		{
			state.wrapMode = this.wrapMode;
			state.speed = this.playSpeed;
		}
		if( this.isAutoPlay )
		{
			this.anim.Play();
		}
		
		this.tempPlaySpeed = this.playSpeed;
	}
	
	void Update()
	{
		if( this.tempPlaySpeed != this.playSpeed )
		{
			this.tempPlaySpeed = this.playSpeed;
			foreach( AnimationState state in anim )
			{
				state.speed = this.playSpeed;
			}
		}
	}
}
