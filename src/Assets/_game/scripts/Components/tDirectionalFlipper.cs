/*
 * Launches dynamic objects, or the player's ragdoll, along a direction halfway between the
 * flipper's local up and a tilted sideways vector chosen by which way it faces. The push is
 * applied on trigger enter, on every trigger stay frame and on collision enter. It happens only
 * while the base class reports the on animation playing. Speed grows with distance from the
 * rotation joint, up to mFlipperLength.
 */
using UnityEngine;
using nInput;
using nMessenger;

public class tDirectionalFlipper : tFlipper
{
	public float mFlipperLength = 0.0f;
	public Transform mRotationJoint = null;
	public float mRotationAngle;
	public float mFlipStrength;
	
	protected Vector3 mFlipDirection;
	
	protected override void Start( )
	{
		base.Start( );
		
		// When facing right, the sideways vector is left tilted by -mRotationAngle about Z;
		// otherwise it is right tilted by +mRotationAngle.
		if( transform.right.x >= 0.0f )
		{
			Quaternion rotation = Quaternion.AngleAxis( -mRotationAngle, Vector3.forward );
			mFlipDirection = rotation * Vector3.left;
		}
		else
		{
			Quaternion rotation = Quaternion.AngleAxis( mRotationAngle, Vector3.forward );
			mFlipDirection = rotation * Vector3.right;
		}
	}
	
	void fHandleCollision( GameObject other )
	{
		tDynamicObject dynamic;
		
		PlayerCollider potentialPlayer = other.GetComponent<PlayerCollider>();
		
		if( potentialPlayer != null )
		{
			dynamic = potentialPlayer.PlayerController.mPlayerRagdoll;
		}
		else
		{
			dynamic = other.GetComponent<tDynamicObject>();
		}
		
		if( dynamic == null || !mOnAnimPlaying )
		{
			return;
		}
		
		float magnitude = ( dynamic.pPosition - mRotationJoint.position ).magnitude;
		
		if( magnitude > mFlipperLength )
		{
			magnitude = mFlipperLength;
		}
		
		// E.g. with length 2, an object 1 unit from the joint gets 0.5 of mFlipStrength; anything
		// farther gets the full strength.
		float percentage = magnitude / mFlipperLength;
		
		// This is the average of two unit vectors, so its length is below 1 unless they point the
		// same way.
		Vector3 direction = ( ( transform.rotation * Vector3.up ) + mFlipDirection ) * 0.5f;
		
		dynamic.fSetVelocity( direction * ( percentage * mFlipStrength ) );
	}
	
	protected override void OnTriggerEnter( Collider info )
	{
		fHandleCollision( info.gameObject );
	}
	
	protected virtual void OnTriggerStay( Collider info )
	{
		fHandleCollision( info.gameObject );
	}
	
	protected override void OnCollisionEnter( Collision info )
	{
		if( info.gameObject == tGame.Instance.Prince.AttackRoot )
		{
			tGame.Instance.Prince.fAttackStop( );
			return;
		}
		
		fHandleCollision( info.gameObject );
	}
}
