/*
 * Plays an on animation when an input trigger hit with isPlayer false arrives while Active, then
 * returns to the off animation. It listens on the messenger only while enabled. A missed trigger
 * is routed into the hit handler with isPlayer false, so misses also fire the flipper.
 * mOnAnimPlaying stays true for the on animation's length, letting subclasses act only during the
 * swing. The collision and trigger callbacks are empty hooks for subclasses to override.
 */
using UnityEngine;
using System.Collections;
using nMessenger;
using nInput;

public class tFlipper : tTriggeredObject
{
	public Animation mAnimation = null;
	public AnimationClip mOnAnimation = null;
	public AnimationClip mOffAnimation = null;
	public AudioClip mOnSound = null;
	
	protected bool mOnAnimPlaying;
	protected float mOnAnimDuration;
	
	public bool Active
	{
		get; set;
	}
	
	protected override void Awake( )
	{
		base.Awake( );
		
		Active = false;
		mOnAnimPlaying = false;
		// The duration is read once here, so mAnimation and mOnAnimation must be assigned before
		// Awake.
		mOnAnimDuration = mAnimation[ mOnAnimation.name ].length;
	}
	
	protected void OnEnable( )
	{
		tMessenger<tInputTrigger, bool>.fAddListener( "input_trigger_hit", fOnInputTriggerHit );
		tMessenger.fAddListener( "input_trigger_missed", fOnInputTriggerMiss );
	}
	
	protected void OnDisable( )
	{
		tMessenger<tInputTrigger, bool>.fRemoveListener( "input_trigger_hit", fOnInputTriggerHit );
		tMessenger.fRemoveListener( "input_trigger_missed", fOnInputTriggerMiss );
	}

	public void SetmOnAnimPlaying(bool b) {
		mOnAnimPlaying = b;
	}

	protected void fOnInputTriggerMiss( )
	{
		fOnInputTriggerHit( null, false );
	}
	
	protected void fOnInputTriggerHit( tInputTrigger trigger, bool isPlayer )
	{
		if( !isPlayer && Active )
		{
			// Each qualifying hit starts its own routine; running routines are not cancelled or
			// merged.
			StartCoroutine( fOnButtonTriggeredRoutine( ) );
		}
	}
	
	protected virtual void OnTriggerEnter( Collider info )
	{
	}
	
	protected virtual void OnTriggerExit( Collider info )
	{
	}
	
	protected virtual void OnCollisionEnter( Collision info )
	{
	}
	
	protected virtual void OnCollisionExit( Collision info )
	{
	}
	
	protected IEnumerator fOnButtonTriggeredRoutine( )
	{
		mOnAnimPlaying = true;
		
		mAnimation.Play( mOnAnimation.name );
		
		if( mOnSound != null )
		{
			AudioSource.PlayClipAtPoint( mOnSound, transform.position, 1.0f );
		}
		
		yield return new WaitForSeconds( mOnAnimDuration );
		
		mOnAnimPlaying = false;
		
		// The off animation waits until no touch is detected, so holding a touch keeps the flipper
		// up.
		while( tInput.fTouchDetected( ) )
		{
			yield return 0;
		}
		
		mAnimation.Play( mOffAnimation.name );
	}
}
