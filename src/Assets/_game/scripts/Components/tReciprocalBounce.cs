/*
 * Reflects an incoming object's velocity off the surface, clamps its speed and limits how far it
 * may lean from the surface's up. A player collider makes the prince fall and uses the prince's
 * velocity; other objects use their tDynamicObject velocity. mPlayerOnly limits bouncing to the
 * player. After the new velocity is set, the bounce animation and sound play, OnBounced is raised
 * and the effect is spawned.
 */
using UnityEngine;
using System;

public class tReciprocalBounce : tComponent
{
	public float mMinBounceStrength;
	public float mMaxBounceStrength;
	public float mDeflectVariance;
	public Animation mBounceAnimation;
	
	public GameObject bounceEffectPrefab;
	
	public AudioClip mBounceSound;

	public event EventHandler<EventArgs> OnBounced;
	public bool mPlayerOnly = true;
	public float mBounceSoundVolume = 1.0f;
	
	protected void OnTriggerEnter( Collider info )
	{
		tDynamicObject dynamic;
		
		PlayerCollider potentialPlayer = info.gameObject.GetComponent<PlayerCollider>();
		
		if( potentialPlayer != null )
		{
			dynamic = potentialPlayer.PlayerController.mPlayerRagdoll;
			potentialPlayer.PrinceLogic.fMakeFall( );
		}
		else
		{
			dynamic = info.gameObject.GetComponent<tDynamicObject>( );
		}
		
		if( dynamic != null )
		{
			// Equivalent to: the player was hit, or mPlayerOnly is off.
			if( ( potentialPlayer != null && mPlayerOnly ) || !mPlayerOnly ) 
			{
				Vector3 velocity = dynamic.pVelocity;
				
				if( potentialPlayer != null )
				{
					velocity = potentialPlayer.PrinceLogic.fGetPrinceVelocity( );
				}
				
				Vector3 up = transform.rotation * Vector3.up;
				// Rotating -v by 180 degrees about up keeps its up part and flips the rest,
				// mirroring v off the surface; e.g. with up (0,1,0), v (3,-4,0) becomes (3,4,0).
				Vector3 newDirection = Quaternion.AngleAxis( 180.0f, up ) * -velocity;
				
				if( newDirection.magnitude < mMinBounceStrength )
				{
					// Speeds below the minimum are raised and speeds above the maximum are
					// lowered, keeping the direction.
					newDirection = newDirection.normalized * mMinBounceStrength;
				}
				else if( newDirection.magnitude > mMaxBounceStrength )
				{
					newDirection = newDirection.normalized * mMaxBounceStrength;
				}
				
				// E.g. mDeflectVariance 0.5 allows 45 degrees from up; a steeper direction keeps
				// its speed but is snapped to that limit on the side it leaned toward.
				float maxDeflectionAngle = mDeflectVariance * 90.0f;
				float angleBetween = Mathf.Rad2Deg * Mathf.Acos( Vector3.Dot( up, newDirection.normalized ) );
				
				if( angleBetween > maxDeflectionAngle )
				{
					if( Vector3.Dot( transform.right, newDirection.normalized ) > 0.0f )
					{
						newDirection = Quaternion.AngleAxis( -maxDeflectionAngle, Vector3.forward ) * ( up.normalized * newDirection.magnitude );
					}
					else
					{
						newDirection = Quaternion.AngleAxis( maxDeflectionAngle, Vector3.forward ) * ( up.normalized * newDirection.magnitude );
					}
				}
				
				if( potentialPlayer != null )
				{
					// The player gets the prince's whole-velocity setter instead of the ragdoll's
					// velocity.
					potentialPlayer.PrinceLogic.fSetPrinceWholeVelocity( newDirection );
				}
				else
				{
					dynamic.fSetVelocity( newDirection );
				}
				
				if( mBounceAnimation != null )
				{
					mBounceAnimation.Play( );
				}
				
				if( mBounceSound )
				{
					AudioSource.PlayClipAtPoint( mBounceSound, transform.position, mBounceSoundVolume );
				}
				
				if( OnBounced != null )
				{
					OnBounced( this, new EventArgs( ) );
				}
				
				if( bounceEffectPrefab != null )
				{
					Instantiate( bounceEffectPrefab, gameObject.transform.position, Quaternion.identity );
				}
			}
		}
	}
}
