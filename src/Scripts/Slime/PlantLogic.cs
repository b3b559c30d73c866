/*
 * Drives a plant character that bites the prince, holds him while chewing and spits him out on
 * touch. fAssembleStateMachine builds four states (idle, bite, chew and spit) linked by state
 * events. Prince detection starts a bite, fBitePrince raises the bitten event into chew, touch
 * input moves chew to spit, and the end of the spit returns to idle. While idle, per-update
 * handlers blend up-facing and right-facing idle and bite clips by the prince's direction, scrub
 * the bite pose by his distance and turn the plant toward him. Bite and spit send fOnBite and
 * fOnSpit to the tagged Player, and the aiming camera shot is held in between.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Random=UnityEngine.Random;

public class tSlimePlantLogic : tSlimeCharacterLogic
{
	/// <summary>
	/// Raised by fBitePrince; only the bite state has a transition for it, which leads to chew.
	/// </summary>
	public const string	cOnPrinceBittenStateEvent = "OnPrinceBitten";
	/// <summary>
	/// Raised on every touch from a subscribed trigger; only chew has a transition for it, and
	/// triggers are enabled only while chewing.
	/// </summary>
	public const string	cOnTouchInputStateEvent = "OnTouchInput";
	
	/// <summary>
	/// Seconds used both for idle cross-fades and for the idle weight fade-in after a spit.
	/// </summary>
	private const float	cCrossFadeSpitIdleTime = 0.5f;
	private const float	cCrossFadeBiteChewTime = 0.5f;
	
	/// <summary>
	/// Multiplied into the spit joint's forward to give the prince's launch velocity.
	/// </summary>
	[SerializeField] private float				mSpitSpeed = 12.0f;
	/// <summary>
	/// Radians per update, scaled by Time.timeScale, that RotateTowards may turn the plant in idle,
	/// bite and chew.
	/// </summary>
	[SerializeField] private float				mBiteAlignmentSpeed = 0.1f;
	
	/// <summary>
	/// Half the side offset over which fRotateTowardsTarget sweeps the facing through its full 180
	/// degrees.
	/// </summary>
	[SerializeField] private float				mAlignmentDistance = 2.0f;
	
	[SerializeField] private float              mBiteBaseAnimSpeed = 0.75f;
	/// <summary>
	/// Together with mBiteAnimCutoff, maps prince distance to bite clip time in fOnUpdateIdle.
	/// </summary>
	[SerializeField] private float				mBiteAnimDistance = 15.0f;
	[SerializeField] private float				mBiteAnimCutoff = 0.65f;
	
	[SerializeField] private List< tInputTrigger >	mInputTriggers;
	
	[SerializeField] private AnimationClip		mIdleUpAnimClip;
	[SerializeField] private AnimationClip		mIdleRightAnimClip;
	[SerializeField] private AnimationClip		mIdleTwitchAnimClip;
	[SerializeField] private AnimationClip		mBiteUpAnimClip;
	[SerializeField] private AnimationClip		mBiteRightAnimClip;
	[SerializeField] private AnimationClip		mChewAnimClip;
	[SerializeField] private AnimationClip		mSpitAnimClip;
	
	[SerializeField] private ParticleSystem		mParticleSystem;

	[SerializeField] private GameObject			mTopJawGameObject;
	[SerializeField] private GameObject			mBotJawGameObject;
	
	[SerializeField] private GameObject			mPlayer;
	/// <summary>
	/// Set once the state machine is built; OnEnable then re-enters idle so re-enabling restores
	/// the idle blend.
	/// </summary>
	[SerializeField] private bool				StateMachineStarted;

	[SerializeField] private GameObject			mSpitJoint;
	
	[SerializeField] private AudioClip			mAudioClipBite;
	
	private tCameraShot		mAimingShot;
	
	/// <summary>
	/// Rest facing and up captured in Start; rotations are computed relative to these, not to the
	/// current transform.
	/// </summary>
	private Vector3			mForward;
	private Vector3			mUp;
	
	private float			mAlignmentOffset;
	
	/// <summary>
	/// Time.time at the end of the last spit; idle weights ramp up from zero over
	/// cCrossFadeSpitIdleTime after it.
	/// </summary>
	private float			mSpitStopTime;
	
	/// <summary>
	/// Keeps the jaw mixing transforms from being added to the spit state twice.
	/// </summary>
	private bool			mMixingTransformAdded;
	
	/// <summary>
	/// x weights the right-facing idle and bite clips, y the up-facing ones.
	/// </summary>
	private Vector2			mBlendWeights = new Vector2( 1.0f, 1.0f );
	private Vector2			mBlendTargets = new Vector2( 1.0f, 1.0f );
	
	/// <summary>
	/// Cached in fAssembleStateMachine so the per-update handlers set speed, weight and time
	/// without lookups.
	/// </summary>
	private AnimationState	mBiteUpAnimState;
	private AnimationState	mBiteRightAnimState;
	
	private AnimationState	mIdleUpAnimState;
	private AnimationState	mIdleRightAnimState;

	
	
	protected override void Start()
	{
		base.Start();
		
		mAimingShot = GetComponent< tCameraShot >();
		
		mForward = transform.forward;
		mUp = transform.up;	
		

		float offsetSign = Mathf.Sign( -mUp.x );
		// Degrees added in fBlendWeightsUpdate. Up (0,1,0) gives angle 0 and Mathf.Sign(-0) is 1,
		// so 90; up (1,0,0) gives 90 * -1 + 90 = 0.
		mAlignmentOffset = Vector2.Angle( Vector2.up, transform.up ) * offsetSign + 90.0f;
	}
	
	protected override void OnEnable()
	{
		if(StateMachineStarted)
		{
			fOnEnterIdle( null, null );
		}
	}
	
	// Event Handlers
	protected virtual void fOnTouchEventHandler( object sender, tInputTrigger.tInputTriggerEventArgs e )
	{
		fGetStateMachine().fOnStateEvent( cOnTouchInputStateEvent );
	}
	
	// Animation Events
	protected virtual void fBitePrince( AnimationEvent e )
	{
		// Called from fOnUpdateBite when the bite clip completes; the bitten event moves bite to
		// chew, then the aiming shot is added.
		fGetStateMachine().fOnStateEvent( cOnPrinceBittenStateEvent );
		
		fSetAimingCameraEnabled( true );
	}
	
	protected virtual void fSpitPrince( AnimationEvent e )
	{
		fSetAimingCameraEnabled( false );
		
		// The Player is looked up by tag on each spit. The launch context carries the spit joint's
		// pose and a velocity of mSpitSpeed along its forward.
		mPlayer = GameObject.FindGameObjectWithTag( "Player" );
		
		tPrinceLogic.tLaunchContext	lLaunchContext = new tPrinceLogic.tLaunchContext(
			mSpitJoint.transform.position, mSpitJoint.transform.rotation, mSpitJoint.transform.forward * mSpitSpeed );
		
		mPlayer.SendMessage( "fOnSpit", lLaunchContext, SendMessageOptions.DontRequireReceiver );
	}
	
	
	// Assembly
	protected override void fAssembleAnimations()
	{
		base.fAssembleAnimations();
		
		Animation	lAnimation = fGetAnimationComponent();
		tCharacterLogic.fAddAnimationClip( lAnimation, mIdleUpAnimClip );
		
		
		tCharacterLogic.fAddAnimationClip( lAnimation, mIdleRightAnimClip );
		
		tCharacterLogic.fAddAnimationClip( lAnimation, mIdleTwitchAnimClip );

		tCharacterLogic.fAddAnimationClip( lAnimation, mBiteUpAnimClip );
		
		tCharacterLogic.fAddAnimationClip( lAnimation, mBiteRightAnimClip );

		tCharacterLogic.fAddAnimationClip( lAnimation, mChewAnimClip );
		
		tCharacterLogic.fAddAnimationClip( lAnimation, mSpitAnimClip );
		
		AnimationState lSpitAnimState = lAnimation[ mSpitAnimClip.name ];
		// Spit sits on layer 1 so it plays over the layer-0 chew clip, and with the jaw mixing
		// transforms it drives only those jaws.
		lSpitAnimState.layer = 1;
	}

	protected override void fDisassembleAnimations()
	{
		base.fDisassembleAnimations();
		
		Animation	lAnimation = fGetAnimationComponent();
		// Clips are removed in the reverse of the order they were added.
		tCharacterLogic.fRemoveAnimationClip( lAnimation, mSpitAnimClip );
		tCharacterLogic.fRemoveAnimationClip( lAnimation, mChewAnimClip );
		tCharacterLogic.fRemoveAnimationClip( lAnimation, mBiteRightAnimClip );
		tCharacterLogic.fRemoveAnimationClip( lAnimation, mBiteUpAnimClip );

		tCharacterLogic.fRemoveAnimationClip( lAnimation, mIdleTwitchAnimClip );
		tCharacterLogic.fRemoveAnimationClip( lAnimation, mIdleRightAnimClip );
		tCharacterLogic.fRemoveAnimationClip( lAnimation, mIdleUpAnimClip );
	}
	
	protected override void fAssembleTriggers()
	{
		base.fAssembleTriggers();
		
		foreach( tInputTrigger lTrigger in mInputTriggers )
		{
			// fDisassembleTriggers removes this same handler and then clears the list.
			lTrigger.OnTouchHandlers += fOnTouchEventHandler;
		}
	}
	
	protected override void fDisassembleTriggers()
	{
		base.fDisassembleTriggers();
		
		foreach( tInputTrigger lTrigger in mInputTriggers )
		{
			lTrigger.OnTouchHandlers -= fOnTouchEventHandler;
		}
		
		mInputTriggers = null;
	}

	protected override void fAssembleStateMachine()
	{
		base.fAssembleStateMachine();
		
		tStateMachine2	lStateMachine = fGetStateMachine();
		
		tState2	lIdleState = new tState2();
		lIdleState.fAddEventListener( tState2.tEvent.cOnEnter, fOnEnterIdle );
		lIdleState.fAddEventListener( tState2.tEvent.cOnUpdate, fOnUpdateIdle );
		lStateMachine.fAddState( lIdleState );
		
		tState2	lBiteState = new tState2();
		lBiteState.fAddEventListener( tState2.tEvent.cOnEnter, fOnEnterBite );
		lBiteState.fAddEventListener( tState2.tEvent.cOnUpdate, fOnUpdateBite );
		lStateMachine.fAddState( lBiteState );
		
		tState2	lChewState = new tState2();
		lChewState.fAddEventListener( tState2.tEvent.cOnEnter, fOnEnterChew );
		lChewState.fAddEventListener( tState2.tEvent.cOnUpdate, fOnUpdateChew );
		lChewState.fAddEventListener( tState2.tEvent.cOnLeave, fOnLeaveChew );
		lStateMachine.fAddState( lChewState );
		
		tState2	lSpitState = new tState2();
		lSpitState.fAddEventListener( tState2.tEvent.cOnEnter, fOnEnterSpit );
		lSpitState.fAddEventListener( tState2.tEvent.cOnUpdate, fOnUpdateSpit );
		lStateMachine.fAddState( lSpitState );
		
		// Idle transitions
		tTransition2	lIdleToBiteTransition = new tTransition2( lBiteState, cOnPrinceEnterDetectionStateEvent );
		// The detection event comes from the base class.
		lIdleState.fAddTransition( lIdleToBiteTransition );
		
		// Bite transitions
		tTransition2	lBiteToIdleTransition = new tTransition2( lIdleState, cOnAnimationCompleteStateEvent );
		// Bite has two exits: the completion event returns to idle, and the bitten event from
		// fBitePrince goes to chew.
		lBiteState.fAddTransition( lBiteToIdleTransition );
		
		tTransition2	lBiteToChewTransition = new tTransition2( lChewState, cOnPrinceBittenStateEvent );
		lBiteState.fAddTransition( lBiteToChewTransition );

		// Chew transitions
		tTransition2	lChewToSpitTransition = new tTransition2( lSpitState, cOnTouchInputStateEvent );
		lChewState.fAddTransition( lChewToSpitTransition );

		// Spit transitions
		tTransition2	lSpitToIdleTransition = new tTransition2( lIdleState, cOnAnimationCompleteStateEvent );
		lSpitState.fAddTransition( lSpitToIdleTransition );
		
		// Looking up a state by clip name needs the clips already added by fAssembleAnimations, so
		// that must run first.
		mBiteUpAnimState = animation[ mBiteUpAnimClip.name ];
		mBiteRightAnimState = animation[ mBiteRightAnimClip.name ];
		
		mIdleUpAnimState = animation[ mIdleUpAnimClip.name ];
		mIdleRightAnimState = animation[ mIdleRightAnimClip.name ];
		
		
		// fOnEnterIdle uses the cached states above, so they are set before idle becomes current.
		lStateMachine.fSetCurrentState( lIdleState );
		StateMachineStarted = true;
	}
	
	protected override void fDisassembleStateMachine()
	{
		base.fDisassembleStateMachine();
	}
	
	// State Event Handlers
	protected virtual void fOnEnterIdle( object sender, EventArgs e )
	{
		// Clears the speed, weight and time the bite state left, so both bite clips restart from
		// their first frame.
		mBiteUpAnimState.speed = 0.0f;
		mBiteRightAnimState.speed = 0.0f;

		mBiteUpAnimState.weight = 0.0f;
		mBiteRightAnimState.weight = 0.0f;

		mBiteUpAnimState.time = 0.0f;
		mBiteRightAnimState.time = 0.0f;
		
		mBiteUpAnimState.wrapMode = WrapMode.PingPong;
		mBiteRightAnimState.wrapMode = WrapMode.PingPong;
		

		
		// Set speed to small speed instead of 0 to make blending works fine
		mBiteUpAnimState.speed = 0.0001f;
		mBiteRightAnimState.speed = 0.0001f;
		
		mIdleUpAnimState.speed = 1.0f;
		mIdleRightAnimState.speed = 1.0f;

		mIdleUpAnimState.weight = 0.0f;
		mIdleRightAnimState.weight = 0.0f;
		
		// StopAll stops every other playing clip while idle-up fades in. The other three fade
		// toward zero weight, and fOnUpdateIdle then sets the real weights each update.
		animation.CrossFade( mIdleUpAnimClip.name, cCrossFadeSpitIdleTime, PlayMode.StopAll );
		animation.Blend( mIdleRightAnimClip.name, 0.0f, cCrossFadeSpitIdleTime );

		animation.Blend( mBiteUpAnimClip.name, 0.0f, cCrossFadeSpitIdleTime );
		animation.Blend( mBiteRightAnimClip.name, 0.0f, cCrossFadeSpitIdleTime );
	}
	
	protected virtual void fOnUpdateIdle( object sender, EventArgs e )
	{
		// Idle reads the prince from the tGame singleton, while bite and spit find the Player by
		// tag.
		Vector3	lPrincePosition = tGame.Instance.Prince.transform.position;
		
		fBlendWeightsUpdate( lPrincePosition );
		
		fRotateTowardsTarget( lPrincePosition );
		
		// Spit move
		float	lSpitTime = Mathf.Clamp01( (Time.time - mSpitStopTime) / cCrossFadeSpitIdleTime );
		
		// lSpitTime ramps from 0 to 1 over 0.5 s after mSpitStopTime, so weights fade back in
		// after a spit; 0.25 s after, they are half the blend weight.
		mIdleUpAnimState.weight = mBlendWeights.y * lSpitTime;
		mIdleRightAnimState.weight = mBlendWeights.x * lSpitTime;

		mBiteUpAnimState.weight = mBlendWeights.y * lSpitTime;
		mBiteRightAnimState.weight = mBlendWeights.x * lSpitTime;

		
		// Bite move
		float	lDistance = ( lPrincePosition - Center ).magnitude;
		// Clip time grows as the prince nears. With distance 15 and cutoff 0.65, d = 0 gives 1 -
		// 0.65 = 0.35, d = 3 gives 1 - 0.85 = 0.15, and any d of 5.25 or more gives 0.
		float	lBiteTime = 1.0f - Mathf.Clamp01( (lDistance / mBiteAnimDistance) + mBiteAnimCutoff );
		
		mBiteUpAnimState.time = lBiteTime;
		mBiteRightAnimState.time = lBiteTime;
		
	}
	
	protected virtual void fOnEnterBite( object sender, EventArgs e )
	{
		// The particle spawns at the prince; the Player gets fOnBite with the spit joint position.
		fBiteParticleSystemPlay();
		
		mPlayer = GameObject.FindGameObjectWithTag( "Player" );
		mPlayer.SendMessage( "fOnBite", mSpitJoint.transform.position, SendMessageOptions.DontRequireReceiver );
		
		// With idle stopped, only the bite clips play out, at the blend weights the idle state
		// last reached.
		fGetAnimationComponent().Stop( mIdleUpAnimClip.name );
		fGetAnimationComponent().Stop( mIdleRightAnimClip.name );
		

		// lerp between animation and rotation updates
		mBiteUpAnimState.speed = mBiteBaseAnimSpeed;
		mBiteRightAnimState.speed = mBiteBaseAnimSpeed;
		
		// Once replaces the PingPong set in idle, so the bite plays through a single time.
		mBiteUpAnimState.wrapMode = WrapMode.Once;
		mBiteRightAnimState.wrapMode = WrapMode.Once;
		
		mBiteUpAnimState.weight = mBlendWeights.y;
		mBiteRightAnimState.weight = mBlendWeights.x;
		

		audio.PlayOneShot( mAudioClipBite );
	}
	
	protected virtual void fOnUpdateBite( object sender, EventArgs e )
	{
		// Slow down bite to get bring anim speed back to 1
		float	lAnimSpeed = Mathf.Lerp( mBiteUpAnimState.speed, 1.0f, 0.1f );
		
		mBiteUpAnimState.speed = lAnimSpeed;
		mBiteRightAnimState.speed = lAnimSpeed;
		
		// Only the right clip's completion is tested, passing cCrossFadeBiteChewTime; success
		// calls fBitePrince.
		if (tCharacterLogic.fGetAnimationClipComplete( fGetAnimationComponent(), mBiteRightAnimClip, cCrossFadeBiteChewTime ))
		{
			fBitePrince( null );
		}

		
		Vector3 lTargetPosition = mForward;
		// Turns back to whichever of mForward or -mForward is within 90 degrees of the current
		// facing; exactly 90 keeps mForward.
		if (Vector3.Angle( transform.forward, mForward ) > 90.0f )
		{
			lTargetPosition = -mForward;
		}
		
		// With a zero magnitude delta, RotateTowards turns at most mBiteAlignmentSpeed radians per
		// call, and not at all when Time.timeScale is 0.
		transform.rotation = Quaternion.LookRotation( Vector3.RotateTowards( transform.forward, lTargetPosition, mBiteAlignmentSpeed * Time.timeScale, 0.0f ), mUp );
	}
	
	protected virtual void fOnEnterChew( object sender, EventArgs e )
	{
		tCharacterLogic.fPlayAnimationClip( fGetAnimationComponent(), mChewAnimClip );
		
		// Touch input is accepted only between entering and leaving chew.
		fSetInputTriggersEnabled( true );
	}
	
	protected virtual void fOnUpdateChew( object sender, EventArgs e )
	{
		// The same choice as in bite, written as a dot product: a non-negative dot means within 90
		// degrees.
		bool withForward = Vector3.Dot( transform.forward, mForward ) >= 0; 
		Vector3 lTargetPosition = withForward? mForward : -mForward;
		
		transform.rotation = Quaternion.LookRotation( Vector3.RotateTowards( transform.forward, lTargetPosition, mBiteAlignmentSpeed * Time.timeScale, 0.0f ), mUp );
	}
	
	protected virtual void fOnLeaveChew( object sender, EventArgs e )
	{
		fSetInputTriggersEnabled( false );
	}
	
	protected virtual void fOnEnterSpit( object sender, EventArgs e )
	{
		// The mixing transforms are added on the first spit and kept afterwards.
		fAddMixingTransforms();
		
		
		// Chew speed 0 holds its pose under the spit layer until fOnUpdateSpit restores speed 1.
		fGetAnimationComponent()[ mChewAnimClip.name ].speed = 0.0f;
		tCharacterLogic.fPlayAnimationClip( fGetAnimationComponent(), mSpitAnimClip );
	}
	
	protected virtual void fOnUpdateSpit( object sender, EventArgs e )
	{
		if (tCharacterLogic.fGetAnimationClipComplete( fGetAnimationComponent(), mSpitAnimClip, cCrossFadeBiteChewTime ))
		{
			fGetAnimationComponent()[ mChewAnimClip.name ].speed = 1.0f;
			
			// The event enters idle before mSpitStopTime is set. fOnEnterIdle does not read it, so
			// the next fOnUpdateIdle ramps from the new time.
			fGetStateMachine().fOnStateEvent( cOnAnimationCompleteStateEvent );
			
			mSpitStopTime = Time.time;
		}
	}
	
	
	private float SignedAngle( Vector2 from, Vector2 to )
	{
		// Returns radians, positive when to lies counterclockwise of from. For from (1,0) and to
		// (0,1), the cross is 1 and the dot 0, giving pi/2.
		float lCross = from.x * to.y - from.y * to.x;
		return Mathf.Atan2( lCross, Vector2.Dot( from, to ) );
	}
	
	private void fBiteParticleSystemPlay()
	{
		if (mParticleSystem == null)
		{
			return;
		}
		
		// The clone is placed at the prince and parented to the plant so it follows its transform;
		// Play(true) also starts child systems.
		ParticleSystem	lParticleSystem = GameObject.Instantiate( mParticleSystem, tGame.Instance.Prince.transform.position, Quaternion.identity ) as ParticleSystem;
		if (lParticleSystem != null)
		{
			lParticleSystem.transform.parent = transform;
			lParticleSystem.Play( true );
		}
	}
	
	private void fRotateTowardsTarget( Vector3 targetPosition )
	{
		Vector3	lPosition = transform.position;
		
		Vector3	lTargetDirection = ( targetPosition - lPosition ).normalized;
		// The unit direction's part along mUp. lOffset below is the target's distance from the
		// plant position shifted by that part.
		Vector3	lDirectionUp = Vector3.Project( lTargetDirection, mUp );
		
		// determine which side the target counts
		
		float	lOffset = ( targetPosition - (lPosition + lDirectionUp) ).magnitude;
		// These Vector3 values become Vector2, dropping z; the sign gives the side of mUp the
		// target lies on.
		float	lSingedAngle = SignedAngle( lTargetDirection, mUp );
		
		// note - 0 offset is exactly at the back of character
		float	lAlignment = ( ( lOffset / ( mAlignmentDistance * 2.0f )) * Mathf.Sign( lSingedAngle ) ) + (1 * 0.5f);
		// lAlignment is 0.5 plus the signed offset over twice mAlignmentDistance, clamped and
		// mapped to 0 to -180 degrees about mUp. With distance 2: offset 2 on the positive side
		// gives 1, so -180; on the negative side it gives 0, so mForward; offset 1 positive gives
		// 0.75, so -135.
		Vector3	lNewForward = Quaternion.AngleAxis( Mathf.Lerp( 0.0f, -180.0f, Mathf.Clamp01( lAlignment ) ), mUp ) * mForward;
		
		transform.rotation = Quaternion.LookRotation( Vector3.RotateTowards( transform.forward, lNewForward, mBiteAlignmentSpeed * Time.timeScale, 0.0f ), mUp );
	}
	
	private void fBlendWeightsUpdate( Vector2 targetPosition )
	{
		Vector2	lPosition = Center;
		// Center and the target are cut to x and y, so direction is measured in the XY plane.
		Vector2	lPlantToTarget = (targetPosition - lPosition).normalized;
		
		float	lOffsetSign = Mathf.Sign( -lPlantToTarget.x );
		// With offset 90, a target straight up gives 90 and blend (0,1). A target to the right
		// gives -90 + 90 = 0 and blend (1,0). A target to the left gives 180 and blend (-1,0),
		// which the absolute values turn into (1,0), so both sides use the right-facing clips.
		float	lAngle = Vector2.Angle( Vector2.up, lPlantToTarget ) * lOffsetSign + mAlignmentOffset;
		
		Vector2	lBlendTarget = new Vector2( Mathf.Cos( lAngle * Mathf.Deg2Rad ), Mathf.Sin( lAngle * Mathf.Deg2Rad ) );
		// A target at or below the plant along mUp falls back to the right-facing clips only.
		if (Vector2.Dot( mUp, lPlantToTarget ) <= 0.0f)
		{
			lBlendTarget.y = 0.0f;
			lBlendTarget.x = 1.0f;
		}
		
		mBlendTargets = new Vector2( Mathf.Abs( lBlendTarget.x ), Mathf.Abs( lBlendTarget.y) );
		// Weights move 10% of the way to the targets on each idle update, smoothing sudden changes
		// of side.
		mBlendWeights = Vector2.Lerp( mBlendWeights, mBlendTargets, 0.1f );
	}
	
	private void fAddMixingTransforms()
	{
		if (mMixingTransformAdded)
		{
			return;
		}
		
		AnimationState	lSpitAnimState = fGetAnimationComponent()[ mSpitAnimClip.name ];
		
		if (mTopJawGameObject != null)
		{
			lSpitAnimState.AddMixingTransform( mTopJawGameObject.transform, true );
		}
		
		if (mBotJawGameObject != null)
		{
			lSpitAnimState.AddMixingTransform( mBotJawGameObject.transform, true );
		}
		
		mMixingTransformAdded = true;
	}
	
	private void fRemoveMixingTransforms()
	{
		if (!mMixingTransformAdded)
		{
			return;
		}
		
		AnimationState	lSpitAnimState = fGetAnimationComponent()[ mSpitAnimClip.name ];
		
		if (mTopJawGameObject != null)
		{
			lSpitAnimState.RemoveMixingTransform( mTopJawGameObject.transform );
		}
		
		if (mBotJawGameObject != null)
		{
			lSpitAnimState.RemoveMixingTransform( mBotJawGameObject.transform );
		}
		
		mMixingTransformAdded = false;
	}
	
	private AnimationClip	fGetRandomAnimationClip( List< AnimationClip > animationClips )
	{
		// Integer Random.Range excludes the upper bound, so any list index can be picked; an empty
		// list leaves no valid index.
		return animationClips[ Random.Range( 0, animationClips.Count ) ];
	}
	
	private void	fSetInputTriggersEnabled( bool enable )
	{
		foreach( tInputTrigger lInputTrigger in mInputTriggers )
		{
			lInputTrigger.InputEnabled = enable;
		}
	}// fSetInputTriggersEnabled
	
	private void	fSetAimingCameraEnabled( bool enable )
	{
		tCameraController	lCameraController = tGame.Instance.CameraLogic;
		// Without a camera controller the shot is neither added nor removed.
		if (lCameraController == null)
		{
			return;
		}
		
		if (enable)
		{
			lCameraController.fAddShot( mAimingShot );
		}
		else
		{
			lCameraController.fRemoveShot( mAimingShot );
		}
	}// fSetAimingCameraEnabled
} // class tSlimePlantLogic
