/*
 * Drives a brute slime enemy: it registers its animation clips and builds a state machine that
 * starts in spawn and moves through patrol, turning, taunt, pursuit, idle, attack, hit reaction
 * and death. Each state's handlers play a clip and raise named events. Clip completion, reaching a
 * navigation boundary, and target events from the base class pick the next state through the
 * transitions wired in fAssembleStateMachine. Movement runs only in fixed-update handlers through
 * fMoveForward, which hands a desired point to the navigation agent and copies the agent's
 * resulting position back to the transform. The first-taunt flag and the current attack are shared
 * between states: the attack is chosen on entering pursue and cleared on leaving attack.
 */
using UnityEngine;

[RequireComponent(typeof(tNavigationAgentLogic))]

public class tSlimeBruteLogic : tSlimeCharacterLogic
{
	/// <summary>
	/// Raised by fOnNavigationBoundaryReached; patrol maps it to patrol turn and pursue maps it to
	/// pursue idle, and no other state has a transition for it.
	/// </summary>
	protected const string cOnNavigationGraphBoundaryStateEvent = "OnNavigationGraphBoundary";

	/// <summary>
	/// Each clip is registered in fAssembleAnimations and played by one or more states; the turn
	/// clip is shared by patrol turn and pursue turn.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private AnimationClip mSpawnAnimClip = null;
	[SerializeField]
	[HideInInspector]
	private AnimationClip mWalkAnimClip = null;
	[HideInInspector]
	[SerializeField]
	private AnimationClip mTurnAnimClip = null;
	[SerializeField]
	[HideInInspector]
	private AnimationClip mTauntAnimClip = null;
	[SerializeField]
	[HideInInspector]
	private AnimationClip mSwipeAttackAnimClip = null;
	[SerializeField]
	[HideInInspector]
	private AnimationClip mPoundAttackAnimClip = null;
	[SerializeField]
	[HideInInspector]
	private AnimationClip mIdleAnimClip = null;
	[HideInInspector]
	[SerializeField]
	private AnimationClip mHitReactAnimClip = null;
	[SerializeField]
	[HideInInspector]
	private AnimationClip mDeathAnimClip = null;


	/// <summary>
	/// Speed in units per second, because fMoveForward scales it by fixedDeltaTime; pursuit uses
	/// 1.5 times this, i.e. 0.75.
	/// </summary>
	private float mWalkSpeed = 0.5f;
	/// <summary>
	/// Set on the first entry into taunt and never reset in this class, so every later detection
	/// skips the taunt clip.
	/// </summary>
	private bool mTauntedOnce = false;


	// Assembles a list of animation clips used by this character
	protected override void fAssembleAnimations()
	{
		// Base clips are added first, then this character's nine clips on the same Animation
		// component.
		base.fAssembleAnimations ();
		
		Animation animationComponent = fGetAnimationComponent();
		tCharacterLogic.fAddAnimationClip(animationComponent, mSpawnAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mWalkAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mTurnAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mTauntAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mSwipeAttackAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mPoundAttackAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mIdleAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mHitReactAnimClip);
		tCharacterLogic.fAddAnimationClip(animationComponent, mDeathAnimClip);
	}


	// Assembles a finite-state machine to manage gameplay states for this character
	protected override void fAssembleStateMachine()
	{
		// The base machine is built first; the states below are added to the same machine that
		// fGetStateMachine returns.
		base.fAssembleStateMachine();
		tStateMachine2 machineComponent = fGetStateMachine();

		tState2 spawnState = new tState2();
		spawnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterSpawn);
		spawnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateSpawn);
		spawnState.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveSpawn);
		machineComponent.fAddState(spawnState);

		tState2 patrolState = new tState2();
		patrolState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrol);
		patrolState.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePatrol);
		machineComponent.fAddState(patrolState);
		
		tState2 patrolTurnState = new tState2();
		patrolTurnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrolTurn);
		patrolTurnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePatrolTurn);
		machineComponent.fAddState(patrolTurnState);

		tState2 tauntState = new tState2();
		tauntState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterTaunt);
		tauntState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateTaunt);
		machineComponent.fAddState(tauntState);

		tState2 pursueState = new tState2();
		pursueState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursue);
		pursueState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursue);
		pursueState.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePursue);
		machineComponent.fAddState(pursueState);
		
		tState2 pursueIdleState = new tState2();
		pursueIdleState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueIdle);
		pursueIdleState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueIdle);
		machineComponent.fAddState(pursueIdleState);
		
		tState2 pursueTurnState = new tState2();
		pursueTurnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueTurn);
		pursueTurnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueTurn);
		machineComponent.fAddState(pursueTurnState);
		
		tState2 attackState = new tState2();
		attackState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterAttack);
		attackState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateAttack);
		attackState.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveAttack);
		machineComponent.fAddState(attackState);

		tState2 hitReactState = new tState2();
		hitReactState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterHitReact);
		hitReactState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateHitReact);
		machineComponent.fAddState(hitReactState);
		
		tState2 deathState = new tState2();
		deathState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterDeath);
		deathState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateDeath);

		machineComponent.fAddState(deathState);

		// Each transition pairs an event name with a target state and is attached to the state it
		// leaves from, so the same event name can lead to different states depending on the
		// current one.
		tTransition2 spawnToPatrolTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
		spawnState.fAddTransition(spawnToPatrolTransition);
		
		tTransition2 patrolToPatrolTurnTransition = new tTransition2(patrolTurnState, cOnNavigationGraphBoundaryStateEvent);
		patrolState.fAddTransition(patrolToPatrolTurnTransition);
		
		tTransition2 patrolToTauntTransition = new tTransition2(tauntState, cOnPrinceEnterDetectionStateEvent);
		patrolState.fAddTransition(patrolToTauntTransition);
		
		tTransition2 patrolTurnToPatrolTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
		patrolTurnState.fAddTransition(patrolTurnToPatrolTransition);
		
		tTransition2 tauntToPursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		tauntState.fAddTransition(tauntToPursueTransition);

		tTransition2 pursueToPursueIdleTransition = new tTransition2(pursueIdleState, cOnNavigationGraphBoundaryStateEvent);
		pursueState.fAddTransition(pursueToPursueIdleTransition);
		
		tTransition2 pursueToPursueTurnTransition = new tTransition2(pursueTurnState, cOnPrinceBehindStateEvent);
		pursueState.fAddTransition(pursueToPursueTurnTransition);
		
		tTransition2 pursueToPatrolTransition = new tTransition2(patrolState, cOnPrinceLeaveDetectionStateEvent);
		pursueState.fAddTransition(pursueToPatrolTransition);
		
		tTransition2 pursueToAttackTransition = new tTransition2(attackState, cOnPrinceEnterAttackableStateEvent);
		pursueState.fAddTransition(pursueToAttackTransition);
		
		tTransition2 pursueIdleToPursueTurnTransition = new tTransition2(pursueTurnState, cOnPrinceBehindStateEvent);
		pursueIdleState.fAddTransition(pursueIdleToPursueTurnTransition);
		
		tTransition2 pursueIdleToPatrolTransition = new tTransition2(patrolState, cOnPrinceLeaveDetectionStateEvent);
		pursueIdleState.fAddTransition(pursueIdleToPatrolTransition);
		
		tTransition2 pursueIdleToAttackTransition = new tTransition2(attackState, cOnPrinceEnterAttackableStateEvent);
		pursueIdleState.fAddTransition(pursueIdleToAttackTransition);
		
		tTransition2 pursueTurnToPursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		pursueTurnState.fAddTransition(pursueTurnToPursueTransition);
		
		tTransition2 attackToPursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		attackState.fAddTransition(attackToPursueTransition);

		// One shared transition object is attached to every state except hit react and death, so
		// those two have no health-loss transition of their own.
		tTransition2 anyToHitReactTransition = new tTransition2(hitReactState, cOnHealthLossStateEvent);
		spawnState.fAddTransition(anyToHitReactTransition);
		patrolState.fAddTransition(anyToHitReactTransition);
		patrolTurnState.fAddTransition(anyToHitReactTransition);
		tauntState.fAddTransition(anyToHitReactTransition);
		pursueState.fAddTransition(anyToHitReactTransition);
		pursueTurnState.fAddTransition(anyToHitReactTransition);
		pursueIdleState.fAddTransition(anyToHitReactTransition);
		attackState.fAddTransition(anyToHitReactTransition);
		
		tTransition2 hitReactToPursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
		hitReactState.fAddTransition(hitReactToPursueTransition);

		// Every state except death gets this transition, and death is given no outgoing
		// transition, so nothing in this machine leaves death.
		tTransition2 anyToDeathTransition = new tTransition2(deathState, cOnHealthZeroStateEvent);
		spawnState.fAddTransition(anyToDeathTransition);
		patrolState.fAddTransition(anyToDeathTransition);
		patrolTurnState.fAddTransition(anyToDeathTransition);
		tauntState.fAddTransition(anyToDeathTransition);
		pursueState.fAddTransition(anyToDeathTransition);
		pursueTurnState.fAddTransition(anyToDeathTransition);
		pursueIdleState.fAddTransition(anyToDeathTransition);
		attackState.fAddTransition(anyToDeathTransition);
		hitReactState.fAddTransition(anyToDeathTransition);
		// Spawn is the starting state, so fOnEnterSpawn sets up the collider, position and facing
		// before anything else runs.
		machineComponent.fSetCurrentState(spawnState);
	}


	/// <summary>
	/// Turns the character to face each navigation node it enters.
	/// </summary>
	protected void fOnNavigationNodeEnter(tNavigationNodeLogic nodeLogic)
	{
		fOrientToNavigationNode(nodeLogic);
	}


	/// <summary>
	/// Only forwards the event; the resulting state depends on which state is current.
	/// </summary>
	protected void fOnNavigationBoundaryReached(tNavigationNodeLogic nodeLogic)
	{
		fGetStateMachine().fOnStateEvent(cOnNavigationGraphBoundaryStateEvent);
	}


	/// <summary>
	/// Halts the king on contact with this character.
	/// </summary>
	private void fOnKingCollision(tKingLogic kingLogic)
	{
		kingLogic.fCauseStop();
	}


	private void fOnEnterSpawn(object sender, System.EventArgs args)
	{
		// The collider stays off for the whole spawn and is turned back on in fOnLeaveSpawn, which
		// runs whichever transition leaves spawn.
		fGetColliderComponent().enabled = false;
		tNavigationAgentLogic agentComponent = fGetNavigationAgentLogic();
		// With speed zero the desired point equals the current position, so this only snaps the
		// transform to the agent's navigation position.
		fMoveForward(fGetTransformComponent(), agentComponent, 0.0f);

		// Guards the node orientation; fMoveForward does its own null check on the agent.
		if(agentComponent != null)
		{
			fOrientToNavigationNode(agentComponent.NavigationNodeLogic);
		}

		tCharacterLogic.fPlaySpawnAnimationClip(fGetAnimationComponent(), mSpawnAnimClip);
	}


	private void fOnUpdateSpawn(object sender, System.EventArgs args)
	{
		// Spawn, taunt, attack and hit react pass the default blend time here, while both turn
		// states pass zero.
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mSpawnAnimClip, cAnimationBlendDefault))
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}


	private void fOnLeaveSpawn(object sender, System.EventArgs args)
	{
		fGetColliderComponent().enabled = true;
	}


	private void fOnEnterPatrol(object sender, System.EventArgs args)
	{
		// Spawn and patrol turn have no detection transition, so a target gained during them is
		// caught here and sends the character straight to taunt.
		if(fGetAttackTarget() != null)
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceEnterDetectionStateEvent);
			return;
		}

	
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimClip);
	}


	private void fOnFixedUpdatePatrol(object sender, System.EventArgs args)
	{
		// Patrol moves only in fixed update, at the base walk speed along the current facing.
		fMoveForward(fGetTransformComponent(), fGetNavigationAgentLogic(), mWalkSpeed);
	}
	

	private void fOnEnterPatrolTurn(object sender, System.EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimClip);
	}
	

	private void fOnUpdatePatrolTurn(object sender, System.EventArgs args)
	{
		// Waits for the turn clip using zero blend time rather than the default.
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimClip, 0.0f))
		{
			Transform transformComponent = fGetTransformComponent();
			// Flips the facing 180 degrees about the up axis once the clip ends, so the next
			// forward movement heads back the way it came.
			transformComponent.rotation = Quaternion.LookRotation(-transformComponent.forward, transformComponent.up);
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}


	private void fOnEnterTaunt(object sender, System.EventArgs args)
	{
		// On the first entry the taunt clip plays; on later entries the completion event is raised
		// at once, which moves straight on to pursue.
		if(mTauntedOnce == false)
		{
			tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mTauntAnimClip);
			mTauntedOnce = true;
		}

		else	// Immediately skip the taunt after the first time
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}


	private void fOnUpdateTaunt(object sender, System.EventArgs args)
	{
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mTauntAnimClip, cAnimationBlendDefault))
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}


	private void fOnEnterPursue(object sender, System.EventArgs args)
	{
		// A target lost by the time pursue is entered sends the character back to patrol.
		if(fGetAttackTarget() == null)
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceLeaveDetectionStateEvent);
			return;
		}
		
		// If the target already stands inside an attack volume, that volume's attack becomes
		// current and the attack state starts; the return means only the first matching volume
		// counts.
		foreach(GameObject attackVolume in tSlimeCharacterLogic.fGetVolumesContaining(fGetAttackVolumes(), fGetAttackTarget()))
		{
			fSetCurrentAttack(attackVolume.GetComponent<tAttackTriggerLogic>().fGetAttack());
			fGetStateMachine().fOnStateEvent(cOnPrinceEnterAttackableStateEvent);
			return;
		}

		// Otherwise the walk clip plays and fOnFixedUpdatePursue moves the character.
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimClip);
	}


	private void fOnUpdatePursue(object sender, System.EventArgs args)
	{
		// Checked every update; a target behind leads to pursue turn, the only check pursue makes
		// per frame in this class.
		if(fIsAttackTargetBehind())
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceBehindStateEvent);
			return;
		}
	}


	private void fOnFixedUpdatePursue(object sender, System.EventArgs args)
	{
		// Pursuit speed is 1.5 times the walk speed, e.g. 0.5 × 1.5 = 0.75 units per second.
		fMoveForward(fGetTransformComponent(), fGetNavigationAgentLogic(), mWalkSpeed * 1.5f);
	}
	
	
	/// <summary>
	/// Entered at a navigation boundary during pursuit; this state has no movement handler, so the
	/// character stands still until the target goes behind it, leaves detection, or becomes
	/// attackable.
	/// </summary>
	private void fOnEnterPursueIdle(object sender, System.EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mIdleAnimClip);
	}
	
	
	private void fOnUpdatePursueIdle(object sender, System.EventArgs args)
	{
		if(fIsAttackTargetBehind())
		{
			fGetStateMachine().fOnStateEvent(cOnPrinceBehindStateEvent);
			return;
		}
	}
	
	
	private void fOnEnterPursueTurn(object sender, System.EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimClip);
	}
	
	
	private void fOnUpdatePursueTurn(object sender, System.EventArgs args)
	{
		// Same flip as the patrol turn, but completion returns to pursue, whose entry handler
		// checks the target and attack volumes again.
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimClip, 0.0f))
		{
			Transform transformComponent = fGetTransformComponent();
			transformComponent.rotation = Quaternion.LookRotation(-transformComponent.forward, transformComponent.up);
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}


	private void fOnEnterAttack(object sender, System.EventArgs args)
	{
		// The clip comes from the attack chosen in fOnEnterPursue.
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), fGetAttackAnimationClip());
	}


	private void fOnUpdateAttack(object sender, System.EventArgs args)
	{
		AnimationClip attackClip = fGetAttackAnimationClip();

		// A null clip could never report completion, so the attack is ended at once with a
		// warning.
		if(attackClip == null)
		{
			Debug.LogWarning("tSlimeBruteLogic.fOnUpdateAttack - attack AnimationClip is null! Prentending " +
			                 "the attack was completed...");
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
			return;
		}

		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), attackClip, cAnimationBlendDefault))
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	

	/// <summary>
	/// Runs on every exit from attack, including to hit react or death.
	/// </summary>
	private void fOnLeaveAttack(object sender, System.EventArgs args)
	{
		// Disable weapon volumes in case an animation event doesn't disable them
		foreach(GameObject weaponVolume in fGetWeaponVolumes())
		{
			tTriggerLogic triggerLogic = weaponVolume.GetComponent<tTriggerLogic>();

			// Any weapon volume still forwarding events is switched off so it cannot go on hitting
			// after the attack ends.
			if(triggerLogic.EventForwardingEnabled)
			{
				AnimationClip attackClip = fGetAttackAnimationClip();
				string attackClipName = (attackClip != null) ? attackClip.name : "unknown";
				Debug.LogWarning("tSlimeBruteLogic.fOnLeaveAttack - weapon volume [" + weaponVolume.name + "] was " +
				                 "not disabled by AnimationClip [" + attackClipName + "]! Performing emergency " +
				                 "disabling...");
				triggerLogic.EventForwardingEnabled = false;
			}
		}

		// Clears the attack so the next one is chosen fresh when pursue is entered again.
		fSetCurrentAttack(null);
	}	


	private void fOnEnterHitReact(object sender, System.EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mHitReactAnimClip);
	}


	private void fOnUpdateHitReact(object sender, System.EventArgs args)
	{
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mHitReactAnimClip, cAnimationBlendDefault))
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}


	private void fOnEnterDeath(object sender, System.EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mDeathAnimClip);
		
		// If the prince is grabbing at the moment of death, the collider is turned off at once
		// instead of after the blend delay in fOnUpdateDeath.
		if(tGame.Instance.Prince.IsGrabbing == true)
		{
			fGetColliderComponent().enabled = false;
		}
	}
	

	private void fOnUpdateDeath(object sender, System.EventArgs args)
	{
		// The sender is the death state; after the default blend time has elapsed the collider is
		// disabled once.
		if((sender as tState2).fGetElapsedTime() >= cAnimationBlendDefault && fGetColliderComponent().enabled == true)
		{
			fGetColliderComponent().enabled = false;
		}
			
		// From 3 seconds onward this call is made on every update, because death has no exit
		// transition in this machine.
		if((sender as tState2).fGetElapsedTime() >= 3.0f)
		{
			fDoLootLogic();
		}
	}


	/// <summary>
	/// Computes a point one fixed step ahead, e.g. speed 0.5 with a fixedDeltaTime of 0.02 gives
	/// 0.01 units, passes it to the agent and then copies the agent's NavigationPosition to the
	/// transform, so the agent has the final say on where the character ends up.
	/// </summary>
	private static void fMoveForward(Transform transformComponent, tNavigationAgentLogic agentComponent, float walkSpeed)
	{
		if(transformComponent != null && agentComponent != null)
		{
			Vector3 currentPosition = transformComponent.position;
			Vector3 desiredPosition = currentPosition + transformComponent.forward * walkSpeed *
				UnityEngine.Time.fixedDeltaTime;
			agentComponent.fSetDesiredPosition(desiredPosition);
			Vector3 newPosition = agentComponent.NavigationPosition;
			transformComponent.position = newPosition;
		}
	}
}
