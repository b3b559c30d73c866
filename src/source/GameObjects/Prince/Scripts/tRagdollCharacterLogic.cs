using System.Collections.Generic;
using UnityEngine;

/* Base of the ragdoll characters (prince, knight): names of the fall/rest/pick states and their events, the bone held on the z plane,
 * the ground test, the ragdoll's velocity and the touch pick area. Subclasses build their own state machine. */
public class tRagdollCharacterLogic : tCharacterLogic
{
	protected const string		cOnFallStateEvent = "OnFall";
	protected const string		cOnRestStateEvent = "OnRest";

	protected const string		cFallStateDevelopmentName = "FallState";
	protected const string		cRestStateDevelopmentName = "RestState";
	protected const string		cPickStateDevelopmentName = "PickState";

	[SerializeField]
	private GameObject			mBoneZPlane;
	[SerializeField]
	private float				mPickRadius;
	[SerializeField]
	private float				mGroundedDistance;

	protected GameObject		BoneZPlane
	{
		get { return mBoneZPlane; }
	}

	protected Vector3			PickCenter
	{
		get;
		set;
	}

	protected float				PickRadius
	{
		get { return mPickRadius; }
	}

	protected IEnumerable<tInputTrigger> InputTriggers
	{
		get { return GetComponentsInChildren<tInputTrigger>(); }
	}

	protected bool fComputeIsGrounded()
	{
		RaycastHit hit;
		return Physics.Raycast( BoneZPlane.transform.position, Vector3.down, out hit, mGroundedDistance, 1 << LayerMask.NameToLayer( "LevelCollider" ) );
	}

	protected Vector3 fGetRagdollVelocity()
	{
		return BoneZPlane.rigidbody.velocity;
	}

	protected void fSetRagdollVelocity( Vector3 velocity )
	{
		foreach( Rigidbody body in GetComponentsInChildren<Rigidbody>() )
		{
			if( !body.isKinematic )
			{
				body.velocity = velocity;
			}
		}
	}
}
