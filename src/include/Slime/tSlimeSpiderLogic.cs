/*
 * Builds the state machine for a slime that walks a navigation mesh and shoots. It spawns, then
 * patrols forward and turns around at mesh boundaries. Once a target is detected it stays in place
 * in pursue and turns to face a target that is behind it. From pursue it switches to a melee
 * attack when the target is inside a non-shoot attack volume, and to a shot from mShootJoint once
 * the state has run for mShootPeriod. Every state except death moves to death on zero health, and
 * death removes the object after three seconds. The navigation agent decides where each walking
 * step lands.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Enemy type 1A (wandering-shooter slime enemy)
/// </summary>
[RequireComponent(typeof(tNavigationAgentLogic))]
public class tSlimeSpiderLogic : tSlimeCharacterLogic
{
	/* Cosntants */
	protected const string				cOnNavmeshBoundaryReachedStateEvent		= "OnNavmeshBoundaryReached";
	protected const string				cKingCollision = "OnKingCollide";
	
	
	/* Animations */
	[SerializeField]
	AnimationClip						mIdleAnimationClip;
	[SerializeField]
	AnimationClip						mWalkAnimationClip;
	[SerializeField]
	AnimationClip						mTurnAnimationClip;
	[SerializeField]
	AnimationClip						mDeathAnimationClip;		// should not belong to SlimeCharacter
	
	
	/* Attacks */
	[SerializeField]
	GameObject							mShootJoint;
	/// <summary>
	/// Its tAttackTriggerLogic supplies the shot attack that the pursue timer chooses, and
	/// fOnEnterPursue skips it so it is never chosen as a melee attack.
	/// </summary>
	[SerializeField]
	GameObject							mShootAttackVolume;			// should also belong to SlimeCharacter
	
	
	/* Stats */
	[SerializeField]
	float								mWalkSpeed				= 1.0f;				// in meters per second
	/// <summary>
	/// Example: with 3.0, fOnUpdatePursue switches to the shot attack once the pursue state's
	/// elapsed time reaches 3 s.
	/// </summary>
	[SerializeField]
	float								mShootPeriod 			= 3.0f;				// in seconds between shots, should almost definitely belong to SlimeCharacter
	
	
	/* States */
	tState2								mDeathState;
	
	
	/* Animations */
	protected override void fAssembleAnimations()
	{
		// Base clips are added first, then this slime's own, so fPlayAnimationClip can play them
		// later.
		base.fAssembleAnimations();
		
		Animation animationComponent = fGetAnimationComponent();
		fAddAnimationClip(animationComponent, mIdleAnimationClip);
		fAddAnimationClip(animationComponent, mWalkAnimationClip);
		fAddAnimationClip(animationComponent, mTurnAnimationClip);
		fAddAnimationClip(animationComponent, mDeathAnimationClip);
	}
	
	protected override void fDisassembleAnimations()
	{
		base.fDisassembleAnimations();
	}
	
	
	/* Audio */
	protected override void fAssembleAudio()
	{
		base.fAssembleAudio();
	}
	
	protected override void fDisassembleAudio()
	{
		base.fDisassembleAudio();
	}
	
	
	/* Triggers */
	protected override void fAssembleTriggers()
	{
		base.fAssembleTriggers();
	}
	
	protected override void fDisassembleTriggers()
	{
		base.fDisassembleTriggers();
	}
	
	
	/* State Machine */
	protected override void fAssembleStateMachine()
	{
		// Base states are added first; the transitions below only reference the states built here.
		base.fAssembleStateMachine();
		
		tStateMachine2 stateMachine = fGetStateMachine();
		
		// Spawn
		tState2 spawn = new tState2();
		// Spawn's enter handler raises the completion event at once, so spawn passes straight on
		// to patrol.
		spawn.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterSpawn);
		stateMachine.fAddState(spawn);
		
		// Patrol
		tState2 patrol = new tState2();
		patrol.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrol);
		patrol.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePatrol);
		stateMachine.fAddState(patrol);
		
		// PatrolTurn
		tState2 patrolTurn = new tState2();
		patrolTurn.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrolTurn);
		patrolTurn.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePatrolTurn);
		stateMachine.fAddState(patrolTurn);
		
		// Pursue
		tState2 pursue = new tState2();
		pursue.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursue);
		pursue.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursue);
		pursue.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePursue);
		stateMachine.fAddState(pursue);
		
		// PursueTurn
		tState2 pursueTurn = new tState2();
		pursueTurn.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueTurn);
		pursueTurn.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueTurn);
		stateMachine.fAddState(pursueTurn);
		
		// Attack
		tState2 attack = new tState2();
		attack.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterAttack);
		attack.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateAttack);
		attack.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveAttack);
		stateMachine.fAddState(attack);
		
		// Death
		tState2 death = new tState2();
		death.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterDeath);
		death.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateDeath);
		stateMachine.fAddState(death);
		
		// keep a handle to the death state for direct transitions
		mDeathState = death;
			
		// Assemble legal transitions between states
		// Spawn
		tTransition2 spawnToPatrol = new tTransition2(patrol, cOnAnimationCompleteStateEvent);
		spawn.fAddTransition(spawnToPatrol);
		
		// Patrol
		tTransition2 patrolToPatrolTurn = new tTransition2(patrolTurn, cOnNavmeshBoundaryReachedStateEvent);
		patrol.fAddTransition(patrolToPatrolTurn);
		
		// PatrolTurn
		tTransition2 patrolTurnToPatrol = new tTransition2(patrol, cOnAnimationCompleteStateEvent);
		patrolTurn.fAddTransition(patrolTurnToPatrol);
		
		// Patrol
		tTransition2 patrolToPursue = new tTransition2(pursue, cOnPrinceEnterDetectionStateEvent);
		patrol.fAddTransition(patrolToPursue);
		
		// Pursue
		tTransition2 pursueToPatrol = new tTransition2(patrol, cOnPrinceLeaveDetectionStateEvent);
		pursue.fAddTransition(pursueToPatrol);
		
		// Pursue
		tTransition2 pursueToPursueTurn = new tTransition2(pursueTurn, cOnPrinceBehindStateEvent);
		pursue.fAddTransition(pursueToPursueTurn);
		
		// PursueTurn
		tTransition2 pursueTurnToPursue = new tTransition2(pursue, cOnAnimationCompleteStateEvent);
		pursueTurn.fAddTransition(pursueTurnToPursue);
		
		// Pursue
		tTransition2 pursueToAttack = new tTransition2(attack, cOnPrinceEnterAttackableStateEvent);
		pursue.fAddTransition(pursueToAttack);
		
		// Attack
		tTransition2 attackToPursue = new tTransition2(pursue, cOnAnimationCompleteStateEvent);
		attack.fAddTransition(attackToPursue);
		
		// Any
		tTransition2 toDeath = new tTransition2(death, cOnHealthZeroStateEvent);
		spawn.fAddTransition(toDeath);
		patrol.fAddTransition(toDeath);
		patrolTurn.fAddTransition(toDeath);
		pursue.fAddTransition(toDeath);
		pursueTurn.fAddTransition(toDeath);
		attack.fAddTransition(toDeath);
		
		// start state machine
		stateMachine.fSetCurrentState(spawn);
	}
	
	protected override void fDisassembleStateMachine()
	{
		base.fDisassembleStateMachine();
	}
	
	
	/* Run-Time Routines */
	
	// triggered from animation
	protected void fShootProjectile(AnimationEvent e)
	{
		// Called by an animation event whose objectReferenceParameter is the projectile prefab;
		// without a joint or a prefab, nothing is spawned.
		if (mShootJoint == null)
		{
			Debug.LogWarning("tSlimeSpiderLogic.fShootProjectile - no GameObject given to shoot projectile from! Skipping...");
			return;
		}
			
		GameObject projectilePrefab = e.objectReferenceParameter as GameObject;		// prefab to instantiate
		if (projectilePrefab == null)
		{
			Debug.LogWarning("tSlimeSpiderLogic.fShootProjectile - no prefab given to instantiate! Skipping...");
			return;
		}
		// The projectile starts at the joint's position and rotation, and the prefab must have a
		// Rigidbody for the velocity set below.
		GameObject newProjectileObject = Instantiate(projectilePrefab, mShootJoint.transform.position, mShootJoint.transform.rotation) as GameObject;
		Transform newProjectileObjectTransform = newProjectileObject.GetComponent<Transform>();
		Rigidbody newProjectileObjectRigidbody = newProjectileObject.GetComponent<Rigidbody>();
			
		// set the direction of the projectile to point at the attack target
		Vector3 aimDirection;
		// Aims from the projectile's spawn point at the target's pivot, or straight up when there
		// is no target. Example: a target 3 units right and 4 up gives (0.6, 0.8, 0), which at
		// speed 5.5 becomes a velocity of (3.3, 4.4, 0).
		if (this.fGetAttackTarget() != null)
		{
			Vector3 aimDiff = this.fGetAttackTarget().transform.position - newProjectileObjectTransform.position;
			aimDirection = Vector3.Normalize(aimDiff);
		}
		else
		{
			aimDirection = Vector3.up;
		}
		
		float projectileSpeed = 5.5f;
		newProjectileObjectRigidbody.velocity = aimDirection * projectileSpeed;
		
		// send attack info to the projectile
		tProjectileLogic projectileLogic = newProjectileObject.GetComponent<tProjectileLogic>();
		// The context is built from the current attack, so a projectile with tProjectileLogic
		// needs the current attack to be non-null when this event fires.
		if(projectileLogic != null)
		{
			tAttack attack = this.fGetCurrentAttack();
			tAttackContext attackContext = new tAttackContext(this.gameObject, attack.fGetDamageToGive(), attack.fGetKnockbackSpeed()); 
			projectileLogic.fSetAttackContext(attackContext);
		}
	}

	// called from controller
	protected void fOnNavigationNodeEnter(tNavigationNodeLogic nodeLogic)
	{
		fOrientToNavigationNode(nodeLogic);
	}
	
	// called from controller
	protected void fOnNavigationBoundaryReached(tNavigationNodeLogic nodeLogic)
	{
		// Patrol is the only state given a transition on this event.
		this.fGetStateMachine().fOnStateEvent(tSlimeSpiderLogic.cOnNavmeshBoundaryReachedStateEvent);
	}
	
	
	/* State Logic */
	
	
	/* Spawn */
	void fOnEnterSpawn(System.Object sender, EventArgs args)
	{
		// force a controller update to figure out a node
		tNavigationAgentLogic navigationAgentLogic = fGetNavigationAgentLogic();
		// A zero-speed step sets the desired position to the current one, which makes the agent
		// resolve its position before patrol starts.
		fMoveForward(fGetTransformComponent(), navigationAgentLogic, 0.0f);
		
		fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
	}
	
	/* Patrol */
	void fOnEnterPatrol(System.Object sender, EventArgs args)
	{
		// The detection event may have come while spawning or turning, so a target that is already
		// known sends patrol straight on to pursue.
		if (fGetAttackTarget() != null)
		{
			this.fGetStateMachine().fOnStateEvent(tSlimeSpiderLogic.cOnPrinceEnterDetectionStateEvent);
			return;
		}
		
		// Set patrol animation
		fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimationClip);
	}
	
	void fOnFixedUpdatePatrol(System.Object sender, EventArgs args)
	{
		// Apply movement along the navigation mesh
		fMoveForward(fGetTransformComponent(), fGetNavigationAgentLogic(), mWalkSpeed);
		
		// Orient to the current node
		tNavigationAgentLogic navigationAgentLogic = fGetNavigationAgentLogic();
		// Orientation is applied after the move, so the slime aligns to whatever node the agent
		// reports once the step is done.
		fOrientToNavigationNode(navigationAgentLogic.NavigationNodeLogic);
		
	}
	
	/* PatrolTurn */
	void fOnEnterPatrolTurn(System.Object sender, EventArgs args)
	{
		// Play turn animation
		fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimationClip);
	}
	void fOnUpdatePatrolTurn(System.Object sender, EventArgs args)
	{
		// Blend time 0 means the turn counts as done only when the clip completes; the flip is
		// then a half turn about the current up.
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimationClip, 0f))
		{
			// Turn around
			Transform transformComponent = fGetTransformComponent();
			transformComponent.rotation = Quaternion.LookRotation(-transformComponent.forward, transformComponent.up);
			
			// Inform state machine of action completion
			this.fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	
	/* Pursue */
	void fOnEnterPursue(System.Object sender, EventArgs args)
	{
		// Reset animation
		fPlayAnimationClip(fGetAnimationComponent(), mIdleAnimationClip);
		
		// Check for off-state corrections
		if (fGetAttackTarget() == null)
		{
			// Having no target on entry sends pursue back to patrol at once.
			this.fGetStateMachine().fOnStateEvent(tSlimeSpiderLogic.cOnPrinceLeaveDetectionStateEvent);
			return;
		}
		
		// Check for immediate attack transition
		List<GameObject> allContainingAttackVolumes = tSlimeCharacterLogic.fGetVolumesContaining(fGetAttackVolumes(), fGetAttackTarget());
		// Handles a target that is already inside a melee volume and so raised no new enter event.
		// The shoot volume is skipped, and the first other containing volume sets the attack; only
		// one event is raised before returning.
		foreach( GameObject attackVolume in allContainingAttackVolumes)
		{
			// skip shoot attachVolume
			if(attackVolume == mShootAttackVolume) continue;
			
			// choose the first attack to appear in the attack volume containers
			fSetCurrentAttack( attackVolume.GetComponent<tAttackTriggerLogic>().fGetAttack() );
			this.fGetStateMachine().fOnStateEvent(cOnPrinceEnterAttackableStateEvent);
			return;
		}
	}
	
	void fOnUpdatePursue(System.Object sender, EventArgs args)
	{
		// Turning to face the target takes priority over the shot timer each frame.
		if (fIsAttackTargetBehind())
		{
			this.fGetStateMachine().fOnStateEvent(tSlimeSpiderLogic.cOnPrinceBehindStateEvent);
			return;
		}
		
		// Check for attack timer expiration
		tState2 state = sender as tState2;
		// The shoot volume must carry a tAttackTriggerLogic, and its attack replaces any current
		// attack before the attackable event is raised.
		if (state.fGetElapsedTime() >= mShootPeriod)
		{
			// choose the shoot attack
			fSetCurrentAttack( mShootAttackVolume.GetComponent<tAttackTriggerLogic>().fGetAttack());
			this.fGetStateMachine().fOnStateEvent(cOnPrinceEnterAttackableStateEvent);
			return;
		}
	}
	
	void fOnFixedUpdatePursue(System.Object sender, EventArgs args)
	{
	
	}
	
	/* PursueTurn */
	void fOnEnterPursueTurn(System.Object sender, EventArgs args)
	{
		fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimationClip);
	}
	
	void fOnUpdatePursueTurn(System.Object sender, EventArgs args)
	{
		if (fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimationClip, 0f))
		{
			// Turn around
			Transform transformComponent = fGetTransformComponent();
			// Unlike the patrol turn, this checks the transform before flipping; the completion
			// event is raised either way.
			if (transformComponent != null)
			{
				transformComponent.rotation = Quaternion.LookRotation(-transformComponent.forward, transformComponent.up);
			}
			
			this.fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}
	
	/* Attack */
	void fOnEnterAttack(System.Object sender, EventArgs args)
	{	
		// Plays the attack chosen before entry; a null clip is handled by fOnUpdateAttack.
		fPlayAnimationClip(fGetAnimationComponent(), fGetAttackAnimationClip());
	}

	void fOnUpdateAttack(System.Object sender, EventArgs args)
	{
		// A missing clip ends the attack on the first update, so the slime does not wait in
		// attack.
		AnimationClip attackAnimationClip = fGetAttackAnimationClip();
		if (attackAnimationClip == null)
		{
			Debug.LogWarning("tSlimeSpiderLogic.fOnUpdateAttack - attack AnimationClip is null! Prentending the attack was completed...");
			this.fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
			return;
		}
		
		// Check for animation completion
		if (fGetAnimationClipComplete(fGetAnimationComponent(), attackAnimationClip, cAnimationBlendDefault))
		{
			// Unlike the turns, completion here is checked with cAnimationBlendDefault rather than
			// 0.
			this.fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
			
			// NOTE: weapon disabling is handled by animation events
		}
	}	
	
	/// <summary>
	/// Clearing the attack lets fOnEnterAttackVolume choose again, because it only sets an attack
	/// when none is held.
	/// </summary>
	void fOnLeaveAttack(System.Object sender, EventArgs args)
	{
		// Reset the current attack
		fSetCurrentAttack(null);
		
		
		// Emergency disable ALL weapon volumes (if for some reason they weren't disabled correctly/on-time).
		foreach (GameObject weaponVolume in this.fGetWeaponVolumes())
		{
			// Weapons still switched on are forced off, so they cannot forward hits outside the
			// attack state.
			tTriggerLogic weaponVolumeLogic = weaponVolume.GetComponent<tTriggerLogic>();
			if (weaponVolumeLogic.EventForwardingEnabled)
			{
				Debug.LogWarning("tSlimeSpiderLogic.fOnLeaveAttack - weapon volume [" + weaponVolume.name + "] was not disabled! Performing emergency disabling...");
				weaponVolumeLogic.EventForwardingEnabled = false;
			}
		}
	}
	
	// Death
	void fOnEnterDeath(System.Object sender, EventArgs args)
	{
		fGetColliderComponent().enabled = false;								// prevents character from blocking projectiles!
		fPlayAnimationClip(fGetAnimationComponent(), mDeathAnimationClip);
	}
	
	void fOnUpdateDeath(System.Object sender, EventArgs args)
	{
		// Elapsed time comes from the state passed as sender; three seconds after entering death
		// the object is destroyed, and OnDestroy then raises OnEnemyKill.
		tState2 state = sender as tState2;
		// Destroy the game object after a small delay to enhance the death effect
		if (state != null && state.fGetElapsedTime() >= 3.0f)	// need to give some time to play easing out from the hit!
		{
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Switches straight to the stored death state and skips the transition table, so it works from
	/// any current state.
	/// </summary>
	void fOnKingCollision(System.Object sender)
	{
		// run the kill state (NOT Destroy()!)
		fGetStateMachine().fSetCurrentState(this.mDeathState);
	}
	
	
	/* Helpers */
	
	// could make this a member function
	private static void fMoveForward(Transform transformComponent, tNavigationAgentLogic agentComponent, float walkSpeed)
	{
		// Does nothing when either component is missing.
		if (transformComponent != null && agentComponent != null)
		{
			Vector3 currentPosition = transformComponent.position;
			// Steps one physics tick ahead. Example: an mWalkSpeed of 1 with a fixed step of 0.02
			// s asks for 0.02 m along forward.
			Vector3 desiredPosition = currentPosition + transformComponent.forward * walkSpeed * Time.fixedDeltaTime;
			agentComponent.fSetDesiredPosition(desiredPosition);
			// The transform takes the agent's NavigationPosition rather than the desired position,
			// so the agent decides where the step actually lands.
			Vector3 panAmount = agentComponent.NavigationPosition;
			transformComponent.position = panAmount;
		}
	}
}
