/*
 * A lever that can be pulled once. fActivateLever, or OnPress on press-down, pulls it if it is not
 * yet pulled, not locked and its slime is not alive. A pull raises OnLeverPull, plays the turn
 * animation and sound, disables the collider, hides the idle effect and spawns the collect effect.
 * For a non-slime lever the slime flag is forced to false first, so only mPulled and mLocked gate
 * it. A locked lever raises OnLockedLeverPull on every activation or press-down.
 */
using UnityEngine;
using System.Collections;
using System;

public class tLeverController : tComponent
{
	public bool 		mLocked;
	public AudioClip 	mLeverPullSound;
	public bool IsSlimeLever;
	public tSlimeTemp slimeTemp;
	public GameObject idleEffect;
	public GameObject collectEffectPFB;

	protected bool		mPulled;
	public	Animation	LeverAnims;
	
	public event EventHandler<EventArgs> OnLeverPull = delegate { };
	public event EventHandler<EventArgs> OnLockedLeverPull = delegate { };

	public void fActivateLever()
	{

		if( !IsSlimeLever )
        {
			slimeTemp.slimeAlive = false;
        }
	

		if( !mPulled && !mLocked && !slimeTemp.slimeAlive )
		{
			mPulled = true;

			StartCoroutine( PullLeverRoutine() );

			if (idleEffect != null)
			{
				idleEffect.SetActive(false);
			}

			if (collectEffectPFB != null)
			{
				Instantiate(collectEffectPFB, transform.position, Quaternion.identity);
			}
		
		}
		if( mLocked )
			OnLockedLeverPull( this, new EventArgs() );
	}
	
	protected override void Awake()
	{
		base.Awake();
		mPulled = false;
	}
	
	public virtual void OnPress( bool isDown )
	{
		if ( isDown == false )
			return;

		if (!IsSlimeLever)
		{
			slimeTemp.slimeAlive = false;
		}

		if( !mPulled && !mLocked && !slimeTemp.slimeAlive )
		{
			mPulled = true;

			StartCoroutine( PullLeverRoutine() );

			if (idleEffect != null)
			{
				idleEffect.SetActive(false);
			}

			if (collectEffectPFB != null)
			{
				Instantiate(collectEffectPFB, transform.position, Quaternion.identity);
			}
		
		}
		if( mLocked )
			OnLockedLeverPull( this, new EventArgs() );
	}

	/// <summary>
	/// All the work happens in the first step, and the coroutine ends after one frame.
	/// </summary>
	private IEnumerator PullLeverRoutine()
	{
		mPulled = true;
		
		OnLeverPull( this, new EventArgs() );

		LeverAnims.Play("Lever_turn");

		audio.Play();
		collider.enabled = false;

		yield return null;
	}
}
