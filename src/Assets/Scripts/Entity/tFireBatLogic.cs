/*
 * Drives a bat enemy through hang, drop, flap, attack and death phases using a state machine built
 * on top of the slime character logic. The state handlers play the clips registered by
 * fAssembleAnimations. The prince entering detection range starts the drop, finished animations
 * and the attack warm-up advance the sequence, and health reaching zero jumps to death from any of
 * these states. The attack ends by spawning an explosion effect and destroying the bat, while
 * death destroys it without one. Each physics step also pins the bat to the z = 0 plane.
 */
using System;
using UnityEngine;

public class tFireBatLogic : tSlimeCharacterLogic
{
	[SerializeField][HideInInspector]
	private AnimationClip mHangAnimationClip;

	[SerializeField][HideInInspector]
	private AnimationClip mDropAnimationClip;

	[SerializeField][HideInInspector]
	private AnimationClip mFlapAnimationClip;

	[SerializeField][HideInInspector]
	private AnimationClip mAttackIntroAnimationClip;

	[SerializeField][HideInInspector]
	private AnimationClip mAttackLoopAnimationClip;

	[SerializeField][HideInInspector]
	private AnimationClip mAttackOutroAnimationClip;

	[SerializeField][HideInInspector]
	private AnimationClip mDeathAnimationClip;

	[SerializeField][HideInInspector]
	private AudioClip mFlapAudioClip;

    [SerializeField]
    private GameObject mFxFireBatExplosion;

	[SerializeField]
	private float mFlightLinearSpeed = 2f;

	[SerializeField]
	private float mFlightAngularSpeed = Mathf.PI;

	[SerializeField]
	private float mExplosionWarmup = 1f;

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		Transform selfTransform = fGetTransformComponent();
		// Excluding the unit forward axis zeroes z, so (3, 2, 0.4) becomes (3, 2, 0).
		selfTransform.position = Vector3.Exclude(Vector3.forward, selfTransform.position);
	}

	protected override void OnDrawGizmosSelected()
	{
		base.OnDrawGizmosSelected();

		if(enabled == false)
		{
			return;
		}

		// Marks a fixed point one unit up and 1.25 units back along the bat's local z with a small
		// blue sphere, drawn only while the component is enabled.
		Vector3 positionLocal = new Vector3(0f, 1f, -1.25f);
		Vector3 positionWorld = gameObject.GetComponent<Transform>().TransformPoint(positionLocal);
		float radius = 0.25f;
		
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(positionWorld, radius);
	}

	protected override void fAssembleAnimations()
	{
		base.fAssembleAnimations();

		Animation animation = fGetAnimationComponent();

        tCharacterLogic.fAddAnimationClip(animation, mHangAnimationClip);
        tCharacterLogic.fAddAnimationClip(animation, mDropAnimationClip);
        tCharacterLogic.fAddAnimationClip(animation, mFlapAnimationClip);
        tCharacterLogic.fAddAnimationClip(animation, mAttackIntroAnimationClip);
        tCharacterLogic.fAddAnimationClip(animation, mAttackLoopAnimationClip);
        tCharacterLogic.fAddAnimationClip(animation, mAttackOutroAnimationClip);
        tCharacterLogic.fAddAnimationClip(animation, mDeathAnimationClip);
	}

	protected override void fAssembleStateMachine()
	{
		base.fAssembleStateMachine();

		tStateMachine2 machine = fGetStateMachine();

		tState2 stateHang = new tState2();
		stateHang.OnEnterHandlers += fOnEnterHang;
		machine.fAddState(stateHang);
		
		tState2 stateDrop = new tState2();
		stateDrop.OnEnterHandlers += fOnEnterDrop;
		stateDrop.OnUpdateHandlers += fOnUpdateDrop;
		stateDrop.OnLeaveHandlers += fOnLeaveDrop;
		machine.fAddState(stateDrop);
		
		tState2 stateFlap = new tState2();
		stateFlap.OnEnterHandlers += fOnEnterFlap;
		stateFlap.OnFixedUpdateHandlers += fOnFixedUpdateFlap;
		machine.fAddState(stateFlap);
		
		tState2 stateAttackIntro = new tState2();
		stateAttackIntro.OnEnterHandlers += fOnEnterAttackIntro;
		stateAttackIntro.OnUpdateHandlers += fOnUpdateAttackIntro;
		machine.fAddState(stateAttackIntro);
		
		tState2 stateAttackLoop = new tState2();
		stateAttackLoop.OnEnterHandlers += fOnEnterAttackLoop;
		stateAttackLoop.OnUpdateHandlers += fOnUpdateAttackLoop;
		machine.fAddState(stateAttackLoop);
		
		tState2 stateAttackOutro = new tState2();
		stateAttackOutro.OnEnterHandlers += fOnEnterAttackOutro;
		stateAttackOutro.OnUpdateHandlers += fOnUpdateAttackOutro;
		machine.fAddState(stateAttackOutro);
		
		tState2 stateDeath = new tState2();
		stateDeath.OnEnterHandlers += fOnEnterDeath;
		stateDeath.OnUpdateHandlers += fOnUpdateDeath;
		machine.fAddState(stateDeath);

		tTransition2 t0 = new tTransition2(stateDrop, cOnPrinceEnterDetectionStateEvent);
        stateHang.fAddTransition(t0);

		tTransition2 t1 = new tTransition2(stateFlap, cOnAnimationCompleteStateEvent);
        stateDrop.fAddTransition(t1);

		tTransition2 t2 = new tTransition2(stateAttackIntro, cOnPrinceEnterAttackableStateEvent);
        stateFlap.fAddTransition(t2);

		tTransition2 t3 = new tTransition2(stateAttackLoop, cOnAnimationCompleteStateEvent);
        stateAttackIntro.fAddTransition(t3);

		tTransition2 t4 = new tTransition2(stateAttackOutro, cOnAnimationCompleteStateEvent);
        stateAttackLoop.fAddTransition(t4);
		
		// One transition object is shared by every non-death state, so health reaching zero
		// mid-attack still switches to death.
		tTransition2 tDeath = new tTransition2(stateDeath, cOnHealthZeroStateEvent);
        stateHang.fAddTransition(tDeath);
        stateDrop.fAddTransition(tDeath);
        stateFlap.fAddTransition(tDeath);
        stateAttackIntro.fAddTransition(tDeath);
        stateAttackLoop.fAddTransition(tDeath);
        stateAttackOutro.fAddTransition(tDeath);

		// Hang is the starting state, so the collider stays off until the drop finishes.
		machine.fSetCurrentState(stateHang);
	}

	void fOnEnterHang(System.Object sender, EventArgs args)
	{
		// The collider stays disabled through hang and drop and is re-enabled by fOnLeaveDrop.
		fGetColliderComponent().enabled = false;

		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mHangAnimationClip);
	}

	void fOnEnterDrop(System.Object sender, EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mDropAnimationClip);
	}
	
	void fOnUpdateDrop(System.Object sender, EventArgs args)
	{
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mDropAnimationClip, cAnimationBlendDefault) == true)
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}

	void fOnLeaveDrop(System.Object sender, EventArgs args)
	{
		fGetColliderComponent().enabled = true;
	}

	void fOnEnterFlap(System.Object sender, EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mFlapAnimationClip);

		tCharacterLogic.fPlayAudioClip(fGetAudioSourceComponent(), mFlapAudioClip);
	}

	void fOnFixedUpdateFlap(System.Object sender, EventArgs args)
	{
		GameObject target = fGetAttackTarget();

		if(target != null)
		{
			Transform transformSelf = fGetTransformComponent();
			Transform transformTarget = target.GetComponent<Transform>();

			// rotate toward the target
			Vector3 fxgLookForward = Vector3.Normalize(transformTarget.position - transformSelf.position);
			// RotateTowards turns by at most mFlightAngularSpeed times the step, in radians; with
			// the default pi and a 0.02 second step that is about 0.063 radians, roughly 3.6
			// degrees per step.
			Vector3 fxgForward = Vector3.RotateTowards(transformSelf.forward, fxgLookForward, mFlightAngularSpeed * Time.fixedDeltaTime, 1f);
			// Picking +z or -z by which side the bat faces makes the cross product yield +y either
			// way: forward (1,0,0) with back gives (0,1,0), and forward (-1,0,0) with forward also
			// gives (0,1,0), so the bat stays upright when turning.
			Vector3 fxgRight = Vector3.Dot(fxgForward, Vector3.right) < 0f ? Vector3.forward : Vector3.back;
			Vector3 fxgUp = Vector3.Normalize(Vector3.Cross(fxgForward, fxgRight));

			transformSelf.rotation = Quaternion.LookRotation(fxgForward, fxgUp);

			// advance toward the target
			transformSelf.position += (transformSelf.forward * mFlightLinearSpeed * Time.fixedDeltaTime);
		}
	}
	
	void fOnEnterAttackIntro(System.Object sender, EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mAttackIntroAnimationClip);
	}
	
	void fOnUpdateAttackIntro(System.Object sender, EventArgs args)
	{
		// Unlike the drop, the attack clips are checked with a zero blend time.
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mAttackIntroAnimationClip, 0f) == true)
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}

	void fOnEnterAttackLoop(System.Object sender, EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mAttackLoopAnimationClip);
	}
	
	void fOnUpdateAttackLoop(System.Object sender, EventArgs args)
	{
		// The loop ends on time spent in the state rather than on its clip; the outgoing
		// transition listens for the animation-complete event, so that event is raised here.
		if((sender as tState2).fGetElapsedTime() > mExplosionWarmup)
		{
			fGetStateMachine().fOnStateEvent(cOnAnimationCompleteStateEvent);
		}
	}

	void fOnEnterAttackOutro(System.Object sender, EventArgs args)
	{
		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mAttackOutroAnimationClip);
	}
	
	void fOnUpdateAttackOutro(System.Object sender, EventArgs args)
	{
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mAttackOutroAnimationClip, 0f) == true)
		{
            // spawn the explosion
            Transform transformIterator = gameObject.transform.FindChild("ref_frame/bind_root");
            Instantiate(mFxFireBatExplosion, transformIterator.position, Quaternion.Euler(0.0f, 0.0f, 0.0f));

			// Destroying the whole object ends the attack sequence, so the bat does not survive
			// its own explosion.
			Destroy(gameObject);
		}
	}
	
	void fOnEnterDeath(System.Object sender, EventArgs args)
	{
		// Disabled so the dying bat no longer takes collisions.
		fGetColliderComponent().enabled = false;

		tCharacterLogic.fPlayAnimationClip(fGetAnimationComponent(), mDeathAnimationClip);
	}
	
	void fOnUpdateDeath(System.Object sender, EventArgs args)
	{
		if(tCharacterLogic.fGetAnimationClipComplete(fGetAnimationComponent(), mDeathAnimationClip, 0f) == true)
		{
			// Death removes the bat without spawning the explosion effect.
			Destroy(gameObject);
		}
	}
}
