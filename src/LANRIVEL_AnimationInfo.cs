/*
 * Pairs an Animation with a playback speed and an attach point; unless the point is set, it falls
 * back to the animation's first child transform, or to its own transform when it has no children.
 */
using UnityEngine;
using System;

[Serializable]
public class LANRIVEL_AnimationInfo
{
	public Animation animation;
	private Transform _attachTrans;
	public float speed = 1;
	
	public Transform AttachTrans
	{
		get
		{
			if( this._attachTrans != null )
			{
				return this._attachTrans;
			}
			if( this.animation.transform.childCount == 0 )
			{
				return this.animation.transform;
			}
			else
			{
				return this.animation.transform.GetChild(0);
			}
		}
		set
		{
			this._attachTrans = value;
		}
	}
}
