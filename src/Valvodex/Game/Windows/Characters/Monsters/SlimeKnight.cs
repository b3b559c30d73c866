/*
 * Drives a slime knight enemy through a state machine of spawn, patrol, taunt, pursuit, attack,
 * look, hit-react and death states, each built from tState2 event listeners bound to the handlers
 * in this class. fAssembleAnimations registers the serialized clips, and fAssembleStateMachine
 * wires the states together with tTransition2 objects keyed by event names, then starts in the
 * spawn state. Most handlers play a clip on enter and, on update, raise
 * cOnAnimationCompleteStateEvent once that clip finishes, which moves the machine along. Movement
 * goes through fMoveForward in fixed updates, where the navigation agent supplies the final
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity adds a tNavigationAgentLogic alongside this component when one is missing; spawn, patrol
/// and pursuit all pass it to fMoveForward.
/// </summary>
[RequireComponent(typeof(tNavigationAgentLogic))]
public class tSlimeKnightLogic : tSlimeCharacterLogic
{
    /// <summary>
    /// Raised from fOnNavigationBoundaryReached; only patrol and pursue have transitions for it,
    /// leading to the patrol turn and pursuit idle states respectively.
    /// </summary>
    protected const string cOnNavigationGraphBoundaryStateEvent = "OnNavigationGraphBoundary";

    protected const string cKingCollision = "OnKingCollide";

    [SerializeField] private AnimationClip mSpawnAnimClip;

    [SerializeField] private AnimationClip mWalkAnimClip;

    [SerializeField] private AnimationClip mTurnAnimClip;

    [SerializeField] private AnimationClip mTauntAnimClip;

    [SerializeField] private AnimationClip mAttackAnimClip;

    [SerializeField] private AnimationClip mStompAnimClip;

    [SerializeField] private AnimationClip mIdleAnimClip;

    [SerializeField] private AnimationClip mLookAnimClip;

    [SerializeField] private AnimationClip mHitReactAnimClip;

    [SerializeField] private AnimationClip mDeathAnimClip;

    /// <summary>
    /// Kept so fOnKingCollision can jump straight to death with fSetCurrentState instead of going
    /// through an event.
    /// </summary>
    private tState2 mDeathState;

    /// <summary>
    /// Units per second along the transform's forward axis while patrolling; pursuit moves at 1.5
    /// times this, so 0.75 with the default.
    /// </summary>
    private float mWalkSpeed = 0.5f;

    /// <summary>
    /// Set on the first taunt, so every later entry into the taunt state skips the clip and passes
    /// straight on to pursuit.
    /// </summary>
    private bool mTauntedOnce = false;


    /// <summary>
    /// Adds each of the ten serialized clips to the Animation component after whatever the base
    /// class adds, so the state handlers can play them.
    /// </summary>
    protected override void fAssembleAnimations()
    {
        base.fAssembleAnimations();
        Animation animComp = fGetAnimationComponent();
        tCharacterLogic.fAddAnimationClip(animComp, mSpawnAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mWalkAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mTurnAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mTauntAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mAttackAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mStompAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mIdleAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mLookAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mHitReactAnimClip);
        tCharacterLogic.fAddAnimationClip(animComp, mDeathAnimClip);
    }


    /// <summary>
    /// Builds eleven states, then the transitions between them: each tTransition2 names a target
    /// state and the event that leads there, and is added to the state it leaves from. The base
    /// setup runs first, and the machine is started in spawnState only at the end, after every
    /// transition exists.
    /// </summary>
    protected override void fAssembleStateMachine()
    {
        base.fAssembleStateMachine();
        tStateMachine2 sm = fGetStateMachine();

        tState2 spawnState = new tState2();
        spawnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterSpawn);
        spawnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateSpawn);
        spawnState.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveSpawn);
        sm.fAddState(spawnState);

        tState2 patrolState = new tState2();
        patrolState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrol);
        patrolState.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePatrol);
        sm.fAddState(patrolState);

        tState2 patrolTurnState = new tState2();
        patrolTurnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPatrolTurn);
        patrolTurnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePatrolTurn);
        sm.fAddState(patrolTurnState);

        tState2 tauntState = new tState2();
        tauntState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterTaunt);
        tauntState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateTaunt);
        sm.fAddState(tauntState);

        tState2 pursueState = new tState2();
        pursueState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursue);
        pursueState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursue);
        pursueState.fAddEventListener(tState2.tEvent.cOnFixedUpdate, fOnFixedUpdatePursue);
        sm.fAddState(pursueState);

        tState2 pursueIdleState = new tState2();
        pursueIdleState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueIdle);
        pursueIdleState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueIdle);
        sm.fAddState(pursueIdleState);

        tState2 pursueTurnState = new tState2();
        pursueTurnState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterPursueTurn);
        pursueTurnState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdatePursueTurn);
        sm.fAddState(pursueTurnState);

        tState2 attackState = new tState2();
        attackState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterAttack);
        attackState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateAttack);
        attackState.fAddEventListener(tState2.tEvent.cOnLeave, fOnLeaveAttack);
        sm.fAddState(attackState);

        tState2 lookState = new tState2();
        lookState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterLook);
        lookState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateLook);
        sm.fAddState(lookState);

        tState2 hitReactState = new tState2();
        hitReactState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterHitReact);
        hitReactState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateHitReact);
        sm.fAddState(hitReactState);

        tState2 deathState = new tState2();
        deathState.fAddEventListener(tState2.tEvent.cOnEnter, fOnEnterDeath);
        deathState.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateDeath);
        sm.fAddState(deathState);
        mDeathState = deathState;

        // Main flow: spawn leads to patrol; patrol turns at a graph boundary or taunts on
        // detection; taunt leads to pursue; each turn returns to the state it came from once its
        // clip ends.
        tTransition2 spawnTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
        spawnState.fAddTransition(spawnTransition);

        tTransition2 patrolTurnTransition = new tTransition2(patrolTurnState, cOnNavigationGraphBoundaryStateEvent);
        patrolState.fAddTransition(patrolTurnTransition);

        tTransition2 tauntTransition = new tTransition2(tauntState, cOnPrinceEnterDetectionStateEvent);
        patrolState.fAddTransition(tauntTransition);

        tTransition2 patrolTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
        patrolTurnState.fAddTransition(patrolTransition);

        tTransition2 pursueTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
        tauntState.fAddTransition(pursueTransition);

        tTransition2 pursueTurnTransition = new tTransition2(pursueTurnState, cOnPrinceBehindStateEvent);
        pursueState.fAddTransition(pursueTurnTransition);

        // Pursuit stops in pursueIdle at a graph boundary, gives up to lookState when the target
        // leaves detection, and attacks when the target becomes attackable.
        tTransition2 pursueIdleTransition = new tTransition2(pursueIdleState, cOnNavigationGraphBoundaryStateEvent);
        pursueState.fAddTransition(pursueIdleTransition);

        tTransition2 pursueToLookTransition = new tTransition2(lookState, cOnPrinceLeaveDetectionStateEvent);
        pursueState.fAddTransition(pursueToLookTransition);

        tTransition2 pursueToAttackTransition = new tTransition2(attackState, cOnPrinceEnterAttackableStateEvent);
        pursueState.fAddTransition(pursueToAttackTransition);

        tTransition2 pursueTransition2 = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
        pursueTurnState.fAddTransition(pursueTransition2);

        // pursueIdle has no direct transition back to pursue; it returns there only through a turn
        // or an attack.
        tTransition2 pursueTurnTransition2 = new tTransition2(pursueTurnState, cOnPrinceBehindStateEvent);
        pursueIdleState.fAddTransition(pursueTurnTransition2);

        tTransition2 attackTransition = new tTransition2(attackState, cOnPrinceEnterAttackableStateEvent);
        pursueIdleState.fAddTransition(attackTransition);

        tTransition2 lookTransition = new tTransition2(lookState, cOnPrinceLeaveDetectionStateEvent);
        pursueIdleState.fAddTransition(lookTransition);

        tTransition2 pursueTransition3 = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
        attackState.fAddTransition(pursueTransition3);

        // Losing the target ends in lookState, which after its clip drops back to patrolling
        // rather than pursuing.
        tTransition2 hSPatrolTransition = new tTransition2(patrolState, cOnAnimationCompleteStateEvent);
        lookState.fAddTransition(hSPatrolTransition);

        // health loss
        tTransition2 hitReactBGTransition = new tTransition2(hitReactState, cOnHealthLossStateEvent);
        // One shared transition object serves all nine states; hitReactState itself does not get
        // it, so further health loss during the reaction does not restart it.
        spawnState.fAddTransition(hitReactBGTransition);
        patrolState.fAddTransition(hitReactBGTransition);
        patrolTurnState.fAddTransition(hitReactBGTransition);
        tauntState.fAddTransition(hitReactBGTransition);
        pursueState.fAddTransition(hitReactBGTransition);
        pursueTurnState.fAddTransition(hitReactBGTransition);
        pursueIdleState.fAddTransition(hitReactBGTransition);
        attackState.fAddTransition(hitReactBGTransition);
        lookState.fAddTransition(hitReactBGTransition);
        // hit react
        tTransition2 hitReactToCombatTransition = new tTransition2(pursueState, cOnAnimationCompleteStateEvent);
        // Whatever state was interrupted, the hit reaction always ends in pursuit.
        hitReactState.fAddTransition(hitReactToCombatTransition);

        // death
        tTransition2 deathTransition = new tTransition2(deathState, cOnHealthZeroStateEvent);
        // Every other state can reach death on zero health, and none of the transitions built here
        // leaves deathState.
        spawnState.fAddTransition(deathTransition);
        patrolState.fAddTransition(deathTransition);
        patrolTurnState.fAddTransition(deathTransition);
        tauntState.fAddTransition(deathTransition);
        pursueState.fAddTransition(deathTransition);
        pursueTurnState.fAddTransition(deathTransition);
        pursueIdleState.fAddTransition(deathTransition);
        attackState.fAddTransition(deathTransition);
        lookState.fAddTransition(deathTransition);
        hitReactState.fAddTransition(deathTransition);

        sm.fSetCurrentState(spawnState);
    }

    /// <summary>
    /// Hands each entered node to fOrientToNavigationNode; later fMoveForward calls walk along
    /// whatever forward direction that leaves.
    /// </summary>
    protected void fOnNavigationNodeEnter(tNavigationNodeLogic nodeLogic)
    {
        fOrientToNavigationNode(nodeLogic);
    }

    protected void fOnNavigationBoundaryReached(tNavigationNodeLogic nodeLogic)
    {
        fGetStateMachine().fOnStateEvent(cOnNavigationGraphBoundaryStateEvent);
    }

    private void fOnEnterSpawn(object sender, EventArgs args)
    {
        // The collider stays off for the whole spawn animation and is turned back on in
        // fOnLeaveSpawn, whichever transition leaves spawn, including hit react or death.
        fGetColliderComponent().enabled = false;
        tNavigationAgentLogic agentComponent = fGetNavigationAgentLogic();
        // A zero-speed step makes the desired position the current one, so the transform is
        // snapped to the agent's NavigationPosition before anything moves.
        fMoveForward(fGetTransformComponent(), agentComponent, 0.0f);
        tCharacterLogic.fPlaySpawnAnimationClip(fGetAnimationComponent(), mSpawnAnimClip);
    }

    private void fOnUpdateSpawn(object sender, EventArgs args)
    {
        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mSpawnAnimClip, cAnimationBlendDefault))
        {
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnLeaveSpawn(object sender, EventArgs args)
    {
        fGetColliderComponent().enabled = true;
    }

    private void fOnEnterPatrol(object sender, EventArgs args)
    {
        // If a target is already known on entry, the knight raises the detection event at once and
        // goes on to taunt without starting the walk clip.
        GameObject target = fGetAttackTarget();
        if (target != null)
        {
            fGetStateMachine().fOnStateEvent(cOnPrinceEnterDetectionStateEvent);
        }
        else
        {
            tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimClip);
        }
    }

    /// <summary>
    /// Movement happens only in fixed updates, since fMoveForward scales by Time.fixedDeltaTime.
    /// </summary>
    private void fOnFixedUpdatePatrol(object sender, EventArgs args)
    {
        tNavigationAgentLogic agentComponent = fGetNavigationAgentLogic();
        fMoveForward(fGetTransformComponent(), agentComponent, mWalkSpeed);
    }

    private void fOnEnterPatrolTurn(object sender, EventArgs args)
    {
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimClip);
    }

    private void fOnUpdatePatrolTurn(object sender, EventArgs args)
    {
        // Turn clips are checked with zero blend time, unlike the other clips, which use
        // cAnimationBlendDefault.
        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimClip, 0.0f))
        {
            Transform transComp = fGetTransformComponent();
            // The transform is flipped 180 degrees about its up axis only once the clip ends, so
            // the next patrol walks the opposite way.
            transComp.rotation = Quaternion.LookRotation(-transComp.forward, transComp.up);
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnEnterTaunt(object sender, EventArgs args)
    {
        if (!mTauntedOnce)
        {
            tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mTauntAnimClip);
            mTauntedOnce = true;
        }
        else
        {
            // Raising the completion event from within the enter handler moves straight on to
            // pursueState.
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnUpdateTaunt(object sender, EventArgs args)
    {
        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mTauntAnimClip, cAnimationBlendDefault))
        {
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnEnterPursue(object sender, EventArgs args)
    {
        // Entry decides the pursuit outcome at once: no target means look, a target already inside
        // an attack volume means attack, and only otherwise does the walk clip start.
        GameObject target = fGetAttackTarget();
        if (target == null)
        {
            fGetStateMachine().fOnStateEvent(cOnPrinceLeaveDetectionStateEvent);
        }
        else
        {
            List<GameObject> attackVolumes = fGetAttackVolumes();
            IEnumerable<GameObject> containing = fGetVolumesContaining(attackVolumes, target);
            // Only the first containing volume counts: its tAttackTriggerLogic sets the current
            // attack before the attackable event is raised, and the method returns without
            // starting the walk clip.
            foreach (GameObject item in containing)
            {
                tAttackTriggerLogic triggerLogic = item.GetComponent<tAttackTriggerLogic>();
                fSetCurrentAttack(triggerLogic.fGetAttack());
                fGetStateMachine().fOnStateEvent(cOnPrinceEnterAttackableStateEvent);
                return;
            }
            tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mWalkAnimClip);
        }
    }

    private void fOnUpdatePursue(object sender, EventArgs args)
    {
        // This handler only watches for the target being behind; the boundary event comes from
        // fOnNavigationBoundaryReached.
        if (fIsAttackTargetBehind())
        {
            fGetStateMachine().fOnStateEvent(cOnPrinceBehindStateEvent);
            return;
        }
    }

    private void fOnFixedUpdatePursue(object sender, EventArgs args)
    {
        tNavigationAgentLogic agentComponent = fGetNavigationAgentLogic();
        // Pursuit moves 1.5 times faster than patrol: with mWalkSpeed 0.5 and a 0.02 s fixed step,
        // that is 0.015 units per step.
        fMoveForward(fGetTransformComponent(), agentComponent, mWalkSpeed * 1.5f);
    }

    private void fOnEnterPursueIdle(object sender, EventArgs args)
    {
        // The idle clip plays while the knight stands at a boundary, until the target gets behind
        // it, becomes attackable or leaves detection.
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mIdleAnimClip);
    }

    private void fOnUpdatePursueIdle(object sender, EventArgs args)
    {
        if (fIsAttackTargetBehind())
        {
            fGetStateMachine().fOnStateEvent(cOnPrinceBehindStateEvent);
            return;
        }
    }

    private void fOnEnterPursueTurn(object sender, EventArgs args)
    {
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mTurnAnimClip);
    }

    private void fOnUpdatePursueTurn(object sender, EventArgs args)
    {
        // Same flip as the patrol turn, after which the machine returns to pursueState, whose
        // entry re-checks the target and the attack volumes.
        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mTurnAnimClip, 0.0f))
        {
            Transform transComp = fGetTransformComponent();
            transComp.rotation = Quaternion.LookRotation(-transComp.forward, transComp.up);
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnEnterAttack(object sender, EventArgs args)
    {
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), fGetAttackAnimationClip());
    }

    private void fOnUpdateAttack(object sender, EventArgs args)
    {
        AnimationClip attackAnimClip = fGetAttackAnimationClip();
        // Without a clip, the attack is logged and treated as finished on the first update,
        // returning to pursuit.
        if(attackAnimClip == null)
        {
            Debug.LogWarning("tSlimeKnightLogic.fOnUpdateAttack - attack AnimationClip is null! Prentending the attack was completed...");
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
            return;
        }

        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), attackAnimClip, cAnimationBlendDefault))
        {
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnLeaveAttack(object sender, EventArgs args)
    {
        // Leaving attack, whether by completion, hit react or death, clears the current attack and
        // forces off forwarding on any weapon volume still left on, logging each one.
        fSetCurrentAttack(null);
        foreach (GameObject wv in fGetWeaponVolumes())
        {
            tTriggerLogic triggerLogic = wv.GetComponent<tTriggerLogic>();
            if (triggerLogic.EventForwardingEnabled)
            {
                Debug.LogWarning("tSlimeKnightLogic.fOnLeaveAttack - weapon volume [" + wv.name + "] was not disabled! Performing emergency disabling...");
                triggerLogic.EventForwardingEnabled = false;
            }
        }
    }

    private void fOnEnterLook(object sender, EventArgs args)
    {
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mLookAnimClip);
    }

    private void fOnUpdateLook(object sender, EventArgs args)
    {
        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mLookAnimClip, cAnimationBlendDefault))
        {
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnEnterHitReact(object sender, EventArgs args)
    {
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mHitReactAnimClip);
    }

    private void fOnUpdateHitReact(object sender, EventArgs args)
    {
        if (tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mHitReactAnimClip, cAnimationBlendDefault))
        {
            fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
        }
    }

    private void fOnEnterDeath(object sender, EventArgs args)
    {
        tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mDeathAnimClip);
		// While the prince is grabbing, the collider is turned off at once; otherwise
		// fOnUpdateDeath turns it off after cAnimationBlendDefault seconds.
		if (tGame.Instance.Prince.IsGrabbing)
		{
            fGetColliderComponent().enabled = false;
		}
        // DontRequireReceiver means no error is raised when nothing on this object handles
        // TutorialEnemyDead.
        base.gameObject.SendMessage("TutorialEnemyDead", SendMessageOptions.DontRequireReceiver);
    }

    private void fOnUpdateDeath(object sender, EventArgs args)
    {
        // The sender is the death state itself, and its elapsed time drives both steps below.
        tState2 state = sender as tState2;
        if (state.fGetElapsedTime() >= cAnimationBlendDefault && fGetColliderComponent().enabled)
        {
            fGetColliderComponent().enabled = false;
        }
        // After one second in the death state, the loot logic is called.
        if (state.fGetElapsedTime() >= 1.0f)
        {
            fDoLootLogic();
        }
    }

    private void fOnKingCollision(object sender)
    {
        // Bypasses the transition table and enters death directly, regardless of the current
        // state.
        fGetStateMachine().fSetCurrentState(mDeathState);
    }

    /// <summary>
    /// Asks the agent for a point walkSpeed * fixedDeltaTime ahead, for example 0.5 * 0.02 = 0.01
    /// units at patrol speed, then takes the agent's NavigationPosition as the new position, so the
    /// agent has the final say; if either component is null, nothing moves.
    /// </summary>
    private static void fMoveForward(Transform transformComponent, tNavigationAgentLogic agentComponent, float walkSpeed)
    {
        if (transformComponent != null && agentComponent != null)
        {
            Vector3 original = transformComponent.position;
            Vector3 desired = original + (transformComponent.forward * (walkSpeed * Time.fixedDeltaTime));
            agentComponent.fSetDesiredPosition(desired);
            Vector3 modified = agentComponent.NavigationPosition;
            transformComponent.position = modified;
        }
    }
}
