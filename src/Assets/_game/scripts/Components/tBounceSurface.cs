/*
 * Launches whatever hits this surface along the surface's local up axis at a fixed speed. The same
 * animation, sound, effect and OnBounced event accompany each launch. The direction is fixed once
 * in Start, so rotating the object afterwards does not change it. OnCollisionEnter checks targets
 * in order: a tDynamicObject gets its velocity set directly, and a PlayerCollider makes the prince
 * fall and receive the velocity. Anything else makes the prince fall and, if it is a
 * tCharacterLimb, pushes that limb's root.
 */
using UnityEngine;
using System;

public class tBounceSurface : tComponent
{
	public float mBounceStrength;
	public Animation mOnBounce = null;
	public GameObject bounceEffectPrefab;
	[SerializeField]
	private bool mRetainAttackOnBounce;

	public event EventHandler<EventArgs> OnBounced;
	
	private Vector3 mBounceDirection;
	
	public AudioClip mBounceSound;
	public float mBounceSoundVolume = 1.0f;
	
	protected override void Start( )
	{
		base.Start( );
		
		// Local up in world space, cached once; e.g. a surface rotated 90 degrees about Z gives
		// roughly (-1, 0, 0).
		mBounceDirection = transform.rotation * Vector3.up;
	}
	
	private void OnCollisionEnter( Collision info )
	{
		if( !mRetainAttackOnBounce )
		{
			if( info.gameObject == tGame.Instance.Prince.AttackRoot )
			{
				tGame.Instance.Prince.fAttackStop( );
				return;
			}
		}
		
		tDynamicObject dynamic = info.gameObject.GetComponent<tDynamicObject>( );
		
		PlayerCollider potentialPlayer = info.gameObject.GetComponent<PlayerCollider>( );

		if( dynamic != null )
		{
			// The velocity is replaced rather than added to, so the incoming speed has no effect
			// on the result.
			dynamic.fSetVelocity( mBounceDirection * mBounceStrength );
			
			if( mOnBounce != null )
			{
				mOnBounce.Play( );
			}
			
			if( mBounceSound )
			{
				AudioSource.PlayClipAtPoint( mBounceSound, transform.position, mBounceSoundVolume );
			}					
			
			if( bounceEffectPrefab != null )
			{
				Instantiate( bounceEffectPrefab, gameObject.transform.position, Quaternion.identity );
			}
			
			if( OnBounced != null )
			{
				OnBounced( this, new EventArgs( ) );
			}
		}
		else if( potentialPlayer != null )
		{
			potentialPlayer.PrinceLogic.fMakeFall( );
			potentialPlayer.PrinceLogic.fSetPrinceVelocity( mBounceDirection * mBounceStrength );
			
			if( mOnBounce != null )
			{
				mOnBounce.Play( );
			}
			
			if( mBounceSound )
			{
				AudioSource.PlayClipAtPoint( mBounceSound, transform.position, mBounceSoundVolume );
			}
			
			if( bounceEffectPrefab != null )
			{
				Instantiate( bounceEffectPrefab, gameObject.transform.position, Quaternion.identity );
			}
			
			if( OnBounced != null )
			{
				OnBounced( this, new EventArgs( ) );
			}
		}
		else
		{
			// Any remaining collider, limb or not, makes the prince fall before the limb check
			// runs.
			tGame.Instance.Prince.fMakeFall( );
			
			tCharacterLimb limb = info.gameObject.GetComponent<tCharacterLimb>( );
			
			if( limb != null )
			{
				limb.fSetRootVelocity( mBounceDirection * mBounceStrength );
				
				if( mOnBounce != null )
				{
					mOnBounce.Play( );
				}
				
				if( mBounceSound )
				{
					AudioSource.PlayClipAtPoint( mBounceSound, transform.position, mBounceSoundVolume );
				}
				
				if( bounceEffectPrefab != null )
				{
					Instantiate( bounceEffectPrefab, gameObject.transform.position, Quaternion.identity );
				}
			}
			
			// OnBounced fires here even when no limb was found, although the animation, sound and
			// effect above were skipped.
			if( OnBounced != null )
			{
				OnBounced( this, new EventArgs( ) );
			}
		}
	}
}
