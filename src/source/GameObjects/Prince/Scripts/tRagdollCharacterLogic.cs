/*
 * Gives ragdoll characters shared physics helpers and a two-state machine. On every FixedUpdate,
 * the current state casts a ray under the z-plane bone. When the grounded result no longer matches
 * the state, it sends OnRest or OnFall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* Base of the ragdoll characters (prince, knight): names of the fall/rest/pick states and their events, the bone held on the z plane,
 * the ground test, the ragdoll's velocity and the touch pick area. Its own machine falls until grounded and rests until airborne; the prince builds its own. */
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
		// Only hits on the LevelCollider layer within mGroundedDistance count. If that layer were
		// index 9, the mask would be 1 << 9 = 512.
		return Physics.Raycast( BoneZPlane.transform.position, Vector3.down, out hit, mGroundedDistance, 1 << LayerMask.NameToLayer( "LevelCollider" ) );
	}

	protected Vector3 fGetRagdollVelocity()
	{
		// Read from the z-plane bone alone, while the setter below writes to every non-kinematic
		// body.
		return BoneZPlane.rigidbody.velocity;
	}

	protected void fSetRagdollVelocity( Vector3 velocity )
	{
		foreach( Rigidbody body in GetComponentsInChildren<Rigidbody>() )
		{
			// Kinematic bodies are skipped; only physics-driven bones get the new velocity.
			if( !body.isKinematic )
			{
				body.velocity = velocity;
			}
		}
	}

	protected override void fAssembleStateMachine()
	{
		base.fAssembleStateMachine();

		tStateMachine2 sm = fGetStateMachine();

		tState2 fallState = new tState2();
		fallState.DevelopName = cFallStateDevelopmentName;
		fallState.OnFixedUpdateHandlers += fOnFixedUpdateFall;
		sm.fAddState( fallState );

		tState2 restState = new tState2();
		restState.DevelopName = cRestStateDevelopmentName;
		restState.OnFixedUpdateHandlers += fOnFixedUpdateRest;
		sm.fAddState( restState );

		fallState.fAddTransition( new tTransition2( restState, cOnRestStateEvent ) );
		restState.fAddTransition( new tTransition2( fallState, cOnFallStateEvent ) );

		// Starting in fall means a character spawned on the ground moves to rest on its first
		// physics step.
		sm.fSetCurrentState( fallState );
	}

	private void fOnFixedUpdateFall( object sender, EventArgs args )
	{
		if( fComputeIsGrounded() )
		{
			fGetStateMachine().fOnStateEvent( cOnRestStateEvent );
		}
	}

	private void fOnFixedUpdateRest( object sender, EventArgs args )
	{
		// Events are sent only on a change, so a character that stays grounded while resting sends
		// nothing each step.
		if( !fComputeIsGrounded() )
		{
			fGetStateMachine().fOnStateEvent( cOnFallStateEvent );
		}
	}
}
