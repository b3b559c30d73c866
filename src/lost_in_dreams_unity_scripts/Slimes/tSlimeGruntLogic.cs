using System;
using UnityEngine;


/*
	tSlimeGruntLogic - a "thinking" slime enemy that patrols back and forth 
	along the patrol zone assigned by level designers. When a player comes within 
	enemy proximity, we transition into pursue the player mode, and if the player
	is caught within the vulnerable zone, then the enemy launches
	an attack, trying to inflict damage onto the player.
*/
[RequireComponent(typeof(tNavigationAgentLogic))]
public class tSlimeGruntLogic : tSlimeCharacterLogic
{
	#region Tweakable Settings
	/// <summary>
	/// The animation clips to play while the slime grunt is performing its actions
	/// </summary>
	[SerializeField]
	AnimationClip mSpawnAnimClip;
	[SerializeField]
	AnimationClip mWalkAnimClip;
	[SerializeField]
	AnimationClip mTurnAnimClip;
	[SerializeField]
	AnimationClip mAttackAnimClip;
	[SerializeField]
	AnimationClip mIdleAnimClip;
	[SerializeField]
	AnimationClip mHitReactAnimClip;
	[SerializeField]
	AnimationClip mDeathAnimClip;
	[SerializeField]
	AnimationClip mBounceAnimClip;
	#endregion


	float mWalkSpeed = 0.5f;

	/// <summary>
	/// Some state events that may or may not be temporary
	/// </summary>
	protected const string cOnNavigationGraphBoundaryStateEvent = "OnNavigationGraphBoundary";
	protected const string cOnBounceEvent = "OnBounce";

	protected const string cKingCollision = "OnKingCollide";
	tState2 mDeathState = null;

	public tSlimeGruntLogic()
		: base()
	{
		;
	}

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Grab all the animations the character will be using, and push these animation 
	/// clips into the character's internal Animation component.
	/// </summary>
	protected override void fAssembleAnimations()
	{
		base.fAssembleAnimations();

		var animationComponent = fGetAnimationComponent();
		fAddAnimationClip(animationComponent, mSpawnAnimClip);
		fAddAnimationClip(animationComponent, mWalkAnimClip);
		fAddAnimationClip(animationComponent, mTurnAnimClip);
		fAddAnimationClip(animationComponent, mAttackAnimClip);
		fAddAnimationClip(animationComponent, mIdleAnimClip);
		fAddAnimationClip(animationComponent, mHitReactAnimClip);
		fAddAnimationClip(animationComponent, mDeathAnimClip);
		fAddAnimationClip(animationComponent, mBounceAnimClip);
	}

	/// <summary>
	/// Create the state card representing the slime grunt and all its state logic,
	/// and also create all the transition rules.
	/// </summary>
	protected override void fAssembleStateMachine()
	{
		base.fAssembleStateMachine();

		// Grab our enemy state.
		var enemyState = fGetStateMachine();

		//
		// Create the states and bind the logic functions for this character.
		//
		var spawnState = new tState2();
		spawnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterSpawn);
		spawnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateSpawn);
		spawnState.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveSpawn);
		enemyState.fAddState(spawnState);

		// The patrol loop states
		var patrolState = new tState2();
		patrolState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrol);
		patrolState.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePatrol);
		enemyState.fAddState(patrolState);

		var patrolTurnState = new tState2();
		patrolTurnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrolTurn);
		patrolTurnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePatrolTurn);
		enemyState.fAddState(patrolTurnState);

		// The pursuit loop states
		var pursueState = new tState2();
		pursueState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursue);
		pursueState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursue);
		pursueState.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePursue);
		enemyState.fAddState(pursueState);

		var pursueIdleState = new tState2();
		pursueIdleState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueIdle);
		pursueIdleState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueIdle);
		enemyState.fAddState(pursueIdleState);

		var pursueTurnState = new tState2();
		pursueTurnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueTurn);
		pursueTurnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueTurn);
		enemyState.fAddState(pursueTurnState);

		var attackState = new tState2();
		attackState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterAttack);
		attackState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateAttack);
		attackState.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveAttack);
		enemyState.fAddState(attackState);

		// The hit react state
		var hitReactState = new tState2();
		hitReactState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterHitReact);
		hitReactState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateHitReact);
		enemyState.fAddState(hitReactState);

		//bounce state
		var bounceState = new tState2();
		bounceState.fAddEventListener(tState2.tEvent.cOnEnter, fOnBounceStart);
		bounceState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnBounceEnd);
		enemyState.fAddState(bounceState);

		// Death state
		var deathState = new tState2();
		deathState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterDeath);
		deathState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateDeath);
		enemyState.fAddState(deathState);
		mDeathState = deathState;

		/// Here comes the state transition arcs..

		// Spawn state 
		var spawnToPatrolTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
		spawnState.fAddTransition(spawnToPatrolTransition);

		// Patrol state 
		var patrolToPursueTransition = new tTransition2(pursueState, cOnPrinceEnterDetectionStateEvent);
		patrolState.fAddTransition(patrolToPursueTransition);

		var patrolToPatrolTurnTransition = new tTransition2(patrolTurnState, cOnNavigationGraphBoundaryStateEvent);
		patrolState.fAddTransition(patrolToPatrolTurnTransition);

		// Patrol turn state
		var patrolTurnToPatrolTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
		patrolTurnState.fAddTransition(patrolTurnToPatrolTransition);

		// Pursue state 
		var pursueToPursueIdleTransition = new tTransition2(pursueIdleState, cOnNavigationGraphBoundaryStateEvent);
		pursueState.fAddTransition(pursueToPursueIdleTransition);

		var pursueToPursueTurnTransition = new tTransition2(pursueTurnState, cOnPrinceBehindStateEvent);
		pursueState.fAddTransition(pursueToPursueTurnTransition);

		var pursueToAttackTransition = new tTransition2(attackState, cOnPrinceEnterAttackableStateEvent);
		pursueState.fAddTransition(pursueToAttackTransition);

		var pursueToPatrolTransition = new tTransition2(patrolState, cOnPrinceLeaveDetectionStateEvent);
		pursueState.fAddTransition(pursueToPatrolTransition);

		// Pursue idle state 
		var pursueIdleToPursueTurnTransition = new tTransition2(pursueTurnState, cOnPrinceBehindStateEvent);
		pursueIdleState.fAddTransition(pursueIdleToPursueTurnTransition);

		var pursueIdleToAttackTransition = new tTransition2(attackState, cOnPrinceEnterAttackableStateEvent);
		pursueIdleState.fAddTransition(pursueIdleToAttackTransition);

		var pursueIdleToPatrolTransition = new tTransition2(patrolState, cOnPrinceLeaveDetectionStateEvent);
		pursueIdleState.fAddTransition(pursueIdleToPatrolTransition);

		// Pursue turn state
		var pursueTurnToPursueArc = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		pursueTurnState.fAddTransition(pursueTurnToPursueArc);

		// Attack state
		var attackToPursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		attackState.fAddTransition(attackToPursueTransition);

		// Hit react transitions 
		var anyStateToHitReactTransition = new tTransition2(hitReactState, cOnHealthLossStateEvent);

		spawnState.fAddTransition(anyStateToHitReactTransition);
		patrolState.fAddTransition(anyStateToHitReactTransition);
		patrolTurnState.fAddTransition(anyStateToHitReactTransition);
		pursueState.fAddTransition(anyStateToHitReactTransition);
		pursueTurnState.fAddTransition(anyStateToHitReactTransition);
		pursueIdleState.fAddTransition(anyStateToHitReactTransition);
		attackState.fAddTransition(anyStateToHitReactTransition);

		var hitReactToPursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		hitReactState.fAddTransition(hitReactToPursueTransition);

		//bounce transitions
		var anyStateToBounce = new tTransition2(bounceState, cOnBounceEvent);
		spawnState.fAddTransition(anyStateToBounce);
		patrolState.fAddTransition(anyStateToBounce);
		patrolTurnState.fAddTransition(anyStateToBounce);
		pursueState.fAddTransition(anyStateToBounce);
		pursueTurnState.fAddTransition(anyStateToBounce);
		pursueIdleState.fAddTransition(anyStateToBounce);
		attackState.fAddTransition(anyStateToBounce);

		var bounceToPursueState = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		bounceState.fAddTransition(bounceToPursueState);

		// Death transitions 
		var anyStateToDeathTransition = new tTransition2(deathState, cOnHealthZeroStateEvent);

		spawnState.fAddTransition(anyStateToDeathTransition);
		patrolState.fAddTransition(anyStateToDeathTransition);
		patrolTurnState.fAddTransition(anyStateToDeathTransition);
		pursueState.fAddTransition(anyStateToDeathTransition);
		pursueTurnState.fAddTransition(anyStateToDeathTransition);
		pursueIdleState.fAddTransition(anyStateToDeathTransition);
		attackState.fAddTransition(anyStateToDeathTransition);
		hitReactState.fAddTransition(anyStateToDeathTransition);
		bounceState.fAddTransition(anyStateToDeathTransition);

		// We're set... fire the init event to set the initial state in our autonomous state machine.
		enemyState.fSetCurrentState(spawnState);
	}

	protected void fOnNavigationNodeEnter(tNavigationNodeLogic nodeLogic)
	{
		// Orient onto the affetced navigation node 
		fOrientToNavigationNode(nodeLogic);
	}

	protected void fOnNavigationBoundaryReached(tNavigationNodeLogic nodeLogic)
	{
		fGetStateMachine().fOnStateEvent(cOnNavigationGraphBoundaryStateEvent);
	}

	protected override void OnCollisionEnter(Collision c)
	{
		base.OnCollisionEnter(c);
		fGetStateMachine().fOnStateEvent(cOnBounceEvent);
	}

	#region Spawn state

	void fOnEnterSpawn(object sender, EventArgs args)
	{
		// Disable our colision components while we're spawning in.
		fGetColliderComponent().enabled = false;

		// Cache the transience fields
		var navigationAgentComponent = fGetNavigationAgentLogic();

		// Move us forward
		fMoveForward(fGetTransformComponent(), navigationAgentComponent, 0f);

		// Play the spawn animation.
		fPlaySpawnAnimationClip(fGetAnimationComponent(), mSpawnAnimClip);
	}

	void fOnUpdateSpawn(object sender, EventArgs args)
	{
		// If our spawn animation is complete, then fire the animation completion state event..
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mSpawnAnimClip, cAnimationBlendDefault) == true)
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}

	void fOnLeaveSpawn(object sender, EventArgs args)
	{
		// Enable our collision components.
		fGetColliderComponent().enabled = true;
	}
	#endregion

	#region Patrol state
	void fOnEnterPatrol(object sender, EventArgs args)
	{
		// We actually carry a information about an attack target, we're ready to pursue
		if (fGetAttackTarget() != null)
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceEnterDetectionStateEvent);
		}
		else
		{
			fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimClip);
		}
	}

	void fOnFixedUpdatePatrol(object sender, EventArgs args)
	{
		// Cache the transience fields
		var transformComponent = fGetTransformComponent();
		var navigationAgentComponent = fGetNavigationAgentLogic();

		// Move us forward
		fMoveForward(transformComponent, navigationAgentComponent, mWalkSpeed);
	}
	#endregion

	#region Patrol turn state
	void fOnEnterPatrolTurn(object sender, EventArgs args)
	{
		fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimClip);
	}

	void fOnUpdatePatrolTurn(object sender, EventArgs args)
	{
		// Wait for our turn around to complete...
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimClip, 0f))
		{
			// Aligh us with the new required orientation...
			var transformComponent = fGetTransformComponent();
			transformComponent.rotation = Quaternion.LookRotation(-transformComponent.forward, transformComponent.up);

			// Acknowledge 
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	#endregion

	#region Pursue state
	void fOnEnterPursue(object sender, EventArgs args)
	{
		// If we don't have an attack target for some reason.., fizzle to patrol state.
		if (fGetAttackTarget() == null)
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceLeaveDetectionStateEvent);
		}
		else
		{
			// Immediately transition into attack state, if the prince is reachable by us..
			foreach (var attackVolume in fGetVolumesContaining(fGetAttackVolumes(), fGetAttackTarget()))
			{
				fSetCurrentAttack(attackVolume.GetComponent<tAttackTriggerLogic>().fGetAttack());
				fGetStateMachine().fOnStateEvent(cOnPrinceEnterAttackableStateEvent);

				return;
			}

			// Play the walk animation..
			fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimClip);
		}
	}

	void fOnUpdatePursue(object sender, EventArgs args)
	{
		if (fIsAttackTargetBehind())
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceBehindStateEvent);
		}
	}

	void fOnFixedUpdatePursue(object sender, EventArgs args)
	{
		// Cache the transience fields
		var transformComponent = fGetTransformComponent();
		var navigationAgentComponent = fGetNavigationAgentLogic();

		// Move us forward faster than usual
		fMoveForward(transformComponent, navigationAgentComponent, mWalkSpeed * 1.5f);
	}
	#endregion

	#region Pursue Idle state
	void fOnEnterPursueIdle(object sender, EventArgs args)
	{
		fPlayAnimationClip(fGetAnimationComponent(), mIdleAnimClip);
	}

	void fOnUpdatePursueIdle(object sender, EventArgs args)
	{
		if (fIsAttackTargetBehind())
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceBehindStateEvent);
		}
	}
	#endregion

	#region Pursue Turn state
	void fOnEnterPursueTurn(object sender, EventArgs args)
	{
		fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimClip);
	}

	void fOnUpdatePursueTurn(object sender, EventArgs args)
	{
		// Wait for our turn around to complete...
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimClip, 0f))
		{
			// Aligh us with the new required orientation...
			var transformComponent = fGetTransformComponent();
			transformComponent.rotation = Quaternion.LookRotation(-transformComponent.forward, transformComponent.up);

			// Acknowledge 
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	#endregion

	#region Attack state 
	void fOnEnterAttack(object sender, EventArgs args)
	{
		// Play the appropriate animation..
		fPlayAnimationClip(fGetAnimationComponent(), fGetAttackAnimationClip());
	}

	void fOnUpdateAttack(object sender, EventArgs args)
	{
		// If the attack is complete...
		var attackClip = fGetAttackAnimationClip();

		if (attackClip == null)
		{
			Debug.LogWarning("tSlimeGruntLogic.fOnUpdateAttack - attack AnimationClip is null! Prentending the attack was completed...");
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
		else if (fGetAnimationClipComplete(fGetAnimationComponent(), attackClip, cAnimationBlendDefault))
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}

	void fOnLeaveAttack(object sender, EventArgs args)
	{
		// Nullify the attack for good measure
		fSetCurrentAttack(null);

		// Force disable weapon volumes - just in case they slipped by
		foreach (var weaponVolume in fGetWeaponVolumes())
		{
			var triggerLogic = weaponVolume.GetComponent<tTriggerLogic>();
			if (triggerLogic.EventForwardingEnabled == true)
			{
				Debug.LogWarning("tSlimeGruntLogic.fOnLeaveAttack - weapon volume [" + weaponVolume.name + "] was not disabled! Performing emergency disabling...");
				triggerLogic.EventForwardingEnabled = false;
			}
		}
	}
	#endregion

	#region Hit React state
	void fOnEnterHitReact(object sender, EventArgs args)
	{
		// Play the hit react animation 
		fPlayAnimationClip(fGetAnimationComponent(), mHitReactAnimClip);
	}

	void fOnUpdateHitReact(object sender, EventArgs args)
	{
		// If our hit react animation is complete, then fire the hit react completion state event..
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mHitReactAnimClip, cAnimationBlendDefault) == true)
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	#endregion

	#region Death state (and related things)
	void fOnEnterDeath(object sender, EventArgs args)
	{
		fPlayAnimationClip(fGetAnimationComponent(), mDeathAnimClip);

		if (tGame.Instance.Prince.IsGrabbing)
		{
			// Disable collider....
			fGetColliderComponent().enabled = false;

		}

		gameObject.SendMessage("TutorialEnemyDead",SendMessageOptions.DontRequireReceiver);
	}

	void fOnUpdateDeath(object sender, EventArgs args)
	{
		// After a certain point in time, we get mercifuly removed from all control triggers
		// that may be holding our sorry ass..
		if ((sender as tState2).fGetElapsedTime() >= cAnimationBlendDefault)
		{
			// Disable collider....
			if (fGetColliderComponent().enabled)
				fGetColliderComponent().enabled = false;
		}

		if ((sender as tState2).fGetElapsedTime() >= 1.0f)
		{
			fDoLootLogic();
		}
	}

	void fOnKingCollision(object sender)
	{
		fGetStateMachine().fSetCurrentState(mDeathState);
	}

	void fOnBounceStart(object sender, EventArgs e)
	{
		fPlayAnimationClip(fGetAnimationComponent(), mBounceAnimClip);
	}
	void fOnBounceEnd(object sender, EventArgs e)
	{
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mBounceAnimClip, cAnimationBlendDefault))
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	#endregion

	/// <summary>
	/// Move us forward the specified character walk speed based on the navigation graph geometry we're weilding.
	/// </summary>
	/// <param name="transformComponent"></param>
	/// <param name="agentComponent"></param>
	/// <param name="walkSpeed"></param>
	static void fMoveForward(Transform transformComponent, tNavigationAgentLogic agentComponent, float walkSpeed)
	{
		if (transformComponent != null && agentComponent != null)
		{
			// Get our current position...
			Vector3 transformPosition = transformComponent.position;

			// Produce our desired position..
			Vector3 desiredPosition = transformPosition + transformComponent.forward * walkSpeed * Time.fixedDeltaTime;

			// Engage the navigation solver..
			agentComponent.fSetDesiredPosition(desiredPosition);

			// Assign the navigation-sanctioned position to our transform.
			transformComponent.position = agentComponent.NavigationPosition;

		}
	}

}
