/*
 * Relays an animation-end notification: fOnAnimationEnd wraps the finished clip in
 * tAnimationEventArgs and raises OnAnimationEnd to any subscribers, and does nothing when there
 * are none.
 */
using UnityEngine;
using System;

public class tAnimationController : tComponent {

	#region Fields & Properties
	public event EventHandler<tAnimationEventArgs> OnAnimationEnd;
	#endregion

	#region Unity Engine Methods
	protected override void Start ()
	{
		base.Start ();
	}
	#endregion

	#region Event Methods
	public void fOnAnimationEnd(AnimationClip clip)
	{
		if(OnAnimationEnd != null)
		{
			OnAnimationEnd(this, new tAnimationEventArgs(clip));
		}
	}


	#endregion
	#region Child Class
	public class tAnimationEventArgs : EventArgs
	{
		public AnimationClip clip;

		public tAnimationEventArgs(AnimationClip _clip)
		{
			clip = _clip;
		}
	}
	#endregion
}
