/*
 * Drives the player's ragdoll prince from touch input through a five-state machine (Fall, Grab,
 * Rest, Pick, Animate) that is built in fAssembleStateMachine and starts in Fall. NGUI press and
 * drag callbacks become state events, so the same gesture steers a picked ragdoll on the ground,
 * feeds a grab controller, or adds capped air control while falling. Attacking is tracked by
 * hierarchy rather than by a state: the prince is reparented under a separate attack-root
 * rigidbody that carries it until detached. A magic meter in the stats instance is drained by
 * distance flown, by hold time and by swipe launch speed. Message handlers deal with being
 * attacked, bitten and spat out.
 */
using System;
using UnityEngine;


/// <summary>
///  This is class for the Prince. It implements both the state machine and player logic.
/// </summary>
/// 
public class tPrinceLogic : tRagdollCharacterLogic
{
	/// <summary>
	/// Scales limb or root speed inside fSetRagdollVelocityByTechnique, and what it scales depends
	/// on mLimbType: the clamp limit for Standard, limb velocity for RootLimbTweaks, the uniform
	/// push for AddedLimbs, and root velocity for AngularTweaks.
	/// </summary>
	[SerializeField]
	private float				mLimbSpeedScalar = 1;
	/// <summary>
	/// Multiplies the ragdoll velocity handed to the attack root in fAttachToFollowedRoot, so a
	/// value of 1 keeps the speed the prince had when the attack began.
	/// </summary>
	[SerializeField]
	private float				mAttackSpeedScalar = 1;
	
	public const string			cPrinceTag = "Prince";
	
	/// <summary>
	/// Broadcast by fEquipSword with the new equip flag, on both equip and unequip.
	/// </summary>
	public const string 		cSwordEquippedMessengerEvent = "swordEquipped";

	/// <summary>
	/// These strings equal the names of the private handlers fOnBite and fOnSpit below.
	/// </summary>
	public const string			cOnBiteMessage = "fOnBite";
	public const string			cOnSpitMessage = "fOnSpit";

	/// <summary>
	/// State events that move the machine into Grab and Animate; the transitions that accept them
	/// are wired in fAssembleStateMachine.
	/// </summary>
	protected const string		cOnGrabStateEvent = "OnGrab";
	protected const string      cOnAnimateStateEvent = "OnAnimate";

	/// <summary>
	/// DevelopName values that IsGrabbing and the Animate wiring compare against.
	/// </summary>
	protected const string		cGrabStateDevelopmentName = "GrabState";
	protected const string      cAnimateStateDevelopmentName = "AnimateState"; // Used for level-intro and other level-ending animations
	
	/// <summary>
	/// Added upward to the pick offset in fOnEnterPick, so while picked the root is steered toward
	/// a point 0.6 units above where it started relative to the finger.
	/// </summary>
	private const float			cLevitateDistance = 0.6f;
	
	/// <summary>
	/// Seconds over which fUpdateAttack turns the prince to face its direction of travel.
	/// </summary>
	private const float			cLerpDirectionTime = 0.25f;
	/// <summary>
	/// Yaw angles about world up; fBeginAttack picks cLeft when the ragdoll's x velocity is
	/// negative and cRight otherwise.
	/// </summary>
	private const float			cRight = 180f;
	private const float			cLeft = 0f;

	/// <summary>
	/// Filled in Start; fSetEnemyCollisions toggles every prince/enemy layer pair, so 2 x 2 = 4
	/// pairs.
	/// </summary>
	private int[]				mEnemyLayers;
	private int[]				mPrinceLayers;
	/// <summary>
	/// Found once in Start; fOnEnterGrab asks it whether the king ability is active.
	/// </summary>
	private tRoyalAbilityController mRoyalAbilityController;
	
	private float				mBlendDuration = 0.25f;
	[SerializeField]
	private int					mDamageToDeal = 1;
	[SerializeField]
	private SphereCollider		mMagnetTrigger;

	//
	// Hit stall
	//
	[SerializeField]
	private float				mHitStallTimeScale = 0.15f;
	[SerializeField]
	private float				mHitStallLength = 0.1f;

	#region Stats
	/// <summary>
	/// Source of every stat read through fGetStat, fetched in Awake; Awake logs an error if it is
	/// absent.
	/// </summary>
	private tStatsInstance			mStatsInstance;
	#endregion Stats

	/// <summary>
	/// Trigger on the prince root whose enter events reach fOnRootCapsuleCollision, which is how
	/// grabs begin.
	/// </summary>
	private tTriggerLogic			mLogicForCapsule;
	
	[SerializeField]
	private tSword					mSword;

	#region Input
	/// <summary>
	/// True from an accepted press-down to the matching press-up; it gates the per-frame motion
	/// feed, drag sampling and pick steering.
	/// </summary>
	private bool					mHeld;
	/// <summary>
	/// Cleared by fMakeSpin and fMakeAnimate and set again when Animate is left; while false,
	/// fDecrementMagic spends nothing.
	/// </summary>
	private bool					mInputEnabled;
	/// <summary>
	/// Offset of the root from the touch, plus the levitation lift, captured on entering Pick and
	/// zeroed on leaving.
	/// </summary>
	private Vector3					mRagdollInitialTouchOffset;
	/// <summary>
	/// Swipe recorder created on entering Pick or on drag-begin in Grab, fed press, drag and update
	/// samples, read by fDoEndOfSwipeStuff, and nulled on leaving Pick.
	/// </summary>
	private tMotion					mCurrentMotion;
	/// <summary>
	/// Camera shot registered in Start and removed in OnDestroy; the Fall, Grab, Rest and Pick
	/// fixed updates push the prince velocity into it.
	/// </summary>
	private tCameraShot				mStandardShot;
	#endregion Input
	
	#region Physics
	/// <summary>
	/// False on entering Grab; the first Grab fixed update attaches the hand and sets it true.
	/// </summary>
	public bool						Attached
	{
		get;
		private set;
	}
	
	public GameObject				GrabHand
	{
		get
		{
			return mGrabHand.gameObject;
		}
	}
	
	/// <summary>
	/// Assigned by fOnRootCapsuleCollision before the Grab event is raised, and cleared on leaving
	/// Grab or after a successful fReleaseGrab.
	/// </summary>
	public tGrabController			GrabNode
	{
		get;
		set;
	}
	
	public GameObject				AttackRoot
	{
		get
		{
			return mAttackRoot;
		}
	}

	/// <summary>
	/// Looked up with GetComponent on every access rather than cached.
	/// </summary>
	public tDistanceAgentLogic		DistanceAgent
	{
		get
		{
			return gameObject.GetComponent< tDistanceAgentLogic >();
		}
	}
	
	// This is used for exclusion purposes across all inputs, to prevent a malformed combination of simultaneous grab and pick action
	public bool						Pickable
	{
		get
		{
			return AtRest || IsGrabbing;
		}
	}
	
	public bool						AtRest
	{
		get
		{
			// The current state's DevelopName string is how these queries identify the state; the
			// rest, pick and fall names come from the base class.
			return fGetStateMachine().fGetCurrentState().DevelopName == cRestStateDevelopmentName;
		}
	}
	
	public bool						IsPicking
	{
		get
		{
			return fGetStateMachine().fGetCurrentState().DevelopName == cPickStateDevelopmentName;
		}
	}

	public bool						IsAttacking
	{
		get
		{
			// Attacking means the prince transform is a child of the attack root, which is true
			// between fAttachToFollowedRoot and fDetachFromFollowedRoot.
			return transform.parent == mAttackRoot.transform;
		}
	}

	public bool						IsFalling
	{
		get
		{
			return fGetStateMachine().fGetCurrentState().DevelopName == cFallStateDevelopmentName;
		}
	}
	
	public bool						IsGrabbing
	{
		get
		{
			return fGetStateMachine().fGetCurrentState().DevelopName == cGrabStateDevelopmentName ;
		}
	}

	public bool						CurrentlySticky
	{
		get
		{
			// Any positive Stickiness stat counts as sticky.
			return ( StickyBreakForce > 0 );
		}
	}

	public float					StickyBreakForce
	{
		get
		{
			return fGetStat( tScalingStat.tStatType.cStat_Stickiness );
		}
	}
	
	public float					StatEzTime
	{
		get
		{
			return fGetStat( tScalingStat.tStatType.cStat_EzTime );
		}
	}
	
	public tRagdoll					PlayerRagdoll
	{
		get;
		private set;
	}
	
	public float					MaxVelocity
	{
		get
		{
			// The MoveSpeed stat; it also caps air-control remapping, pick steering and swipe
			// launches.
			return fGetStat(tScalingStat.tStatType.cStat_MoveSpeed);
		}
	}

	public tMotion					CurrentMotion
	{
		get
		{
			return mCurrentMotion;
		}
	}

	public Vector3 					Position
	{
		get
		{
			// While attacking, the attack root carries the prince, so its position is the one that
			// moves; the magic distance burn samples this value.
			if( transform.parent == mAttackRoot.transform )
				return mAttackRoot.transform.position;
			else
				return transform.position;
		}
	}
	
	/// <summary>
	/// Air control: each drag frame's force is scaled by cAirControlScalar, and the sum per fall is
	/// capped per axis at plus or minus cAirControlDomain.
	/// </summary>
	private static float			cAirControlScalar = 5;
	private static float			cAirControlDomain = 3;
	#endregion Physics

	[SerializeField]
	private Rigidbody				mGrabHand;

	/// <summary>
	/// Static tuning switches shared by every instance: one lets pick steering ignore PickRadius,
	/// the other makes fDecrementMagic a no-op.
	/// </summary>
	private static bool				mDisregardPickRadius = false;
    private static bool             mInfiniteMagic = false;
	private tMotionDebugger			mMotionDebugger;

	/// <summary>
	/// Selects the branch taken by fSetRagdollVelocityByTechnique; mTweakMagnitude is read only by
	/// the RootLimbTweaks branch.
	/// </summary>
	private static eLimbType        mLimbType = eLimbType.AngularTweaks;
    private static float			mTweakMagnitude = 0.6f;
    /// <summary>
    /// Selects how fDoEndOfSwipeStuff mixes the recorded inflection speed with the release
    /// velocity.
    /// </summary>
    private static eMotionType      mMotionType = eMotionType.Fastest;
    /// <summary>
    /// Gates the time-based hold burn in fBurnMagicFromTime and in the Pick fixed update.
    /// </summary>
    private static bool				mUseAirMagicBurning = true;
    /// <summary>
    /// Drag delta size that maps to full MaxVelocity in fOnDragMoveFall; larger deltas are clamped.
    /// </summary>
    private static float			mVelocityUpperRemap = 60;

    enum eLimbType
    {
		Standard,
		Root,
		WholeRagdoll,
		RootLimbTweaks,
		AddedLimbs,
		AngularTweaks,

		/// <summary>
		/// Count of the entries above it, not a technique.
		/// </summary>
		NumLimbTypes
    }

    enum eMotionType
    {
		Standard,
		FastestByRoot,
		Fastest,
		NumMotionTypes
    }

	/// <summary>
	/// Pose and velocity applied to the ragdoll by fOnSpit.
	/// </summary>
	public struct tLaunchContext
	{
		public Vector3		mPosition;
		public Quaternion	mRotation;
		public Vector3		mVelocity;
		
		public tLaunchContext( Vector3 position, Quaternion rotation, Vector3 velocity )
		{
			mPosition = position;
			mRotation = rotation;
			mVelocity = velocity;
		}
	}
	
	#region Magic
	/// <summary>
	/// While mBurningMagic is set, fContinueMagicBurn charges for the distance moved since
	/// mPreviousPosition.
	/// </summary>
	private bool					mBurningMagic;
	private Vector3					mPreviousPosition;
	
	/// <summary>
	/// Set by fReleasePick, and by OnGrabNodeRelease for controllers that do not use magic; the
	/// next fStartMagicBurn consumes it and skips one burn.
	/// </summary>
	private bool					mNextOnesFree;
	#endregion Magic

	#region Graphics
	[SerializeField]
    private ParticleSystem			mHitPrefab;
    [SerializeField]
    private ParticleSystem			mSpinPrefab;
    /// <summary>
    /// Instantiated once in Start and parented to the attack root; it plays during attacks and
    /// Update stops it whenever the prince is not attacking.
    /// </summary>
    private ParticleSystem			mSpinEffect;
	#endregion Graphics

	#region Sound
	[SerializeField]
	private AudioClip				mSpinSound;
	#endregion Sound

	#region Animation
		
	[SerializeField]
	private RagdollAnimation		mRagdollAnimation;
	
	#region Attack morphing
	
	[SerializeField]
	private GameObject				mAttackRoot;
	/// <summary>
	/// Trigger under the attack root whose enter events go to fOnEnterAttackVolume.
	/// </summary>
	private tTriggerLogic			mAttackVolume;
	
	/// <summary>
	/// Time.time at fBeginAttack, the zero point of the facing lerp.
	/// </summary>
	private float					mAttackStartedTime;

	/// <summary>
	/// True while the facing lerp from mOriginalQuaternion to mFinalQuaternion is still running.
	/// </summary>
	private bool					mLerpDirection;
	private Quaternion				mOriginalQuaternion;
	private Quaternion				mFinalQuaternion;

	#endregion Attack morphing

	#endregion Animation
	
	/// <summary>
	/// Remembers across a bite whether an attack has to be restarted on spit.
	/// </summary>
	private bool					mReturnToAttack;

	/// <summary>
	/// Found and hidden in fOnBite, then shown again in fOnSpit.
	/// </summary>
	private tBurstAbility 			InfernoShield;

	#region HUDArrows
	[SerializeField]
	private LineRenderer			mLineRenderer;
	
	[SerializeField]
	private GameObject				mFingerDownMarkerPrefab;    
	[SerializeField]
	private GameObject				mFingerDragMarkerPrefab;     
	[SerializeField]
	private GameObject				mFingerUpMarkerPrefab;
	#endregion HUDArrows 

	#region Public Methods
	/// <summary>
	/// Zeroes the magic meter unless the store's infinite-magic item is owned.
	/// </summary>
	public void fDrainMagic()
	{
		if( !tGame.Instance.Player.PlayerState.Inventory.fSTORE_InfiniteMagicPresent() )
		{
			mStatsInstance.fSetStatValue( tScalingStat.tStatType.cStat_MagicMeter, 0 );
		}
	}

	public bool fIsGrabbingThisController( tGrabController otherController )
	{
		// Needs both conditions, because GrabNode can be assigned before the Grab transition is
		// accepted.
		return GrabNode == otherController && IsGrabbing;
	}

	public void fAttackStop()
	{
		// fEndAttack stops the spin effect every time, but it only detaches when an attack is in
		// progress.
		fEndAttack();
	}

	public void fSetSlidey( float newFriction )
	{
		// Applies one friction value, both static and dynamic, to every collider in the BoneZPlane
		// hierarchy; fOnStatUpdate also calls it for the Slide stat.
		fSetRagdollFrictionInternal( newFriction, BoneZPlane.transform );
	}

	/// <summary>
	/// Forces Fall, restores camera follow, then attaches to the attack root and pins that root
	/// kinematic with no gravity, so the prince spins in place; input stays off until something
	/// enables it again.
	/// </summary>
	public void fMakeSpin()
	{
		fMakeFall();
		mHeld = false;

		tTargetTransform trackingScript = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponent<tTargetTransform>();
		if( trackingScript != null )
		{
			trackingScript.fResumeFollow();
		}

		mRagdollAnimation.fBlendAnimation( "attack", mBlendDuration );
		fAttachToFollowedRoot();
		mAttackRoot.rigidbody.useGravity = false;
		mAttackRoot.rigidbody.isKinematic = true;

		fSetInputEnabled( false );
	}

	/// <summary>
	/// Fall is entered first because Fall, Grab, Rest and Pick all accept the Animate event.
	/// ClampForever holds the last frame, both rigidbodies go kinematic, and the Animate fixed
	/// update returns to Fall once the clip has finished.
	/// </summary>
	public void fMakeAnimate( string animName, float blendTime )
	{
		fMakeFall();
		mHeld = false;

		tTargetTransform trackingScript = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponent<tTargetTransform>();
		if( trackingScript != null )
		{
			trackingScript.fResumeFollow();
		}

		mRagdollAnimation.fBlendAnimation( animName, blendTime );
		AnimationState animState = mRagdollAnimation.ragdollAnimation[ animName ];
		animState.wrapMode = WrapMode.ClampForever;

		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		mAttackRoot.rigidbody.useGravity = false;
		mAttackRoot.rigidbody.isKinematic = true;

		fSetInputEnabled( false );
		fGetStateMachine().fOnStateEvent( cOnAnimateStateEvent );
	}

	public void fPauseAnimation( bool pause )
	{
		mRagdollAnimation.fPauseAnimation( pause );
	}

	/// <summary>
	/// Releasing the grab may already fire the Fall event; the Fall state has no Fall transition,
	/// so the later event does nothing once there.
	/// </summary>
	public void fMakeFall()
	{
		fReleaseGrab();
		fReleasePick();
		fGetStateMachine().fOnStateEvent( cOnFallStateEvent );
	}

	/// <summary>
	/// Equipping in Fall or Pick starts the attack at once, and unequipping ends it; the messenger
	/// event fires either way unless there is no sword.
	/// </summary>
	public void fEquipSword( bool equip )
	{
		if( mSword == null )
		{
			return;
		}

		if( equip )
		{
			mSword.gameObject.SetActive( true );
			mSword.fEquipSword( true );

			if( fGetStateMachine().fGetCurrentState().DevelopName == cFallStateDevelopmentName || fGetStateMachine().fGetCurrentState().DevelopName == cPickStateDevelopmentName )
			{
				fBeginAttack();
			}
		}
		else
		{
			mSword.fEquipSword( false );
			mSword.gameObject.SetActive( false );
			fEndAttack();
		}

		nMessenger.tMessenger<bool>.fInvoke( cSwordEquippedMessengerEvent, equip );
	}

	public bool fSwordEquipped()
	{
		if( mSword == null )
		{
			return false;
		}

		// Equipped means active and parented to the sword hand, not just enabled.
		return mSword.gameObject.activeSelf && mSword.transform.parent == mSword.swordHand.transform;
	}

	public void fSetInputEnabled( bool enabled )
	{
		mInputEnabled = enabled;
	}

	public void fSetPrinceVelocityByMass( Vector3 newVelocity )
	{
		// Scales by BoneZPlane's mass and always targets the ragdoll root, even during an attack.
		PlayerRagdoll.fSetRootVelocity( newVelocity * BoneZPlane.rigidbody.mass );
	}

	public void fSetPrinceVelocity( Vector3 newVelocity )
	{
		// During an attack the prince's own rigidbody is kinematic under the attack root, so
		// velocity has to go to the root instead.
		if( IsAttacking )
		{
			mAttackRoot.rigidbody.velocity = newVelocity;
			return;
		}

		PlayerRagdoll.fSetRootVelocity( newVelocity );
	}

	public void fSetPrinceWholeVelocity( Vector3 newVelocity )
	{
		if( IsAttacking )
		{
			mAttackRoot.rigidbody.velocity = newVelocity;
			return;
		}

		PlayerRagdoll.fSetVelocity( newVelocity );
	}

	public Vector3 fGetPrinceVelocity()
	{
		// Mirrors Position: while attacking, the attack root is the body that moves.
		if( transform.parent == mAttackRoot.transform )
			return mAttackRoot.rigidbody.velocity;
		else
			return BoneZPlane.rigidbody.velocity;
	}

	public void fBurnMagicFromTime( float dt )
	{
		// Reads GrabNode.UsesMagic, so GrabNode has to be set. Example: a burn rate of 2, a scalar
		// of 1 and a dt of 0.02 spend 0.04 magic.
		if( mUseAirMagicBurning && GrabNode.UsesMagic )
		{
			fDecrementMagic( fGetStat( tScalingStat.tStatType.cStat_HoldMagicBurnRate ) * fGetStat( tScalingStat.tStatType.cStat_MagicBurnRateScalar ) * dt );
		}
	}

	public static Vector3 fScreenDeltaToWorld( Vector2 screenDelta )
	{
		// Projects the last touch and the touch plus delta into the world and subtracts them, so
		// the result follows the camera's projection at that screen point.
		return tGame.Instance.CameraLogic.fWorldPosition( (Vector3)( UICamera.lastTouchPosition + screenDelta ) ) - tGame.Instance.CameraLogic.fWorldPosition( (Vector3)( UICamera.lastTouchPosition ) );
	}
	#endregion Public Methods

	#region Unity Functions
	protected override void Awake()
	{
		// The base runs first; the stats and trigger components are then cached, with errors
		// logged if missing, and the prince registers itself as tGame.Instance.Prince.
		base.Awake();

		mHeld = false;
		mInputEnabled = true;
		
		mAttackVolume = mAttackRoot.GetComponentInChildren< tTriggerLogic >();

		mStatsInstance = GetComponent( typeof( tStatsInstance ) ) as tStatsInstance;
		if( mStatsInstance == null )
		{
			tGame.fError( "tPlayerLogic.Awake - No stats instance on the prince prefab." );
		}

		GameObject motionDebuggerContainer = new GameObject();
		motionDebuggerContainer.name = "MotionDebuggerContainer";
		motionDebuggerContainer.transform.parent = gameObject.transform;

		mLogicForCapsule = GetComponent( typeof( tTriggerLogic ) ) as tTriggerLogic;
		
		if( mLogicForCapsule == null )
		{
			tGame.fError( "tPlayerLogic.Awake - No trigger logic for top level collision handling." );
		}

		mCurrentMotion = null;

		PlayerRagdoll = GetComponent<tRagdoll>();
		
		tGame.Instance.Prince = this;
	}
	
	protected void Start()
	{
		// Layer numbers are looked up by name, and making this object NGUI's fallThrough sends
		// touches that no UI element handles here as OnPress and OnDrag.
		base.Start();

		mEnemyLayers = new int[] { LayerMask.NameToLayer( "EnemyTrigger" ), LayerMask.NameToLayer( "EnemyCollider" ) };
		mPrinceLayers = new int[] { LayerMask.NameToLayer( "PrinceCollider" ), LayerMask.NameToLayer( "RagdollLimb" ) };

		UICamera.fallThrough = this.gameObject;
		
		fAssembleTriggers();
		
		//
		// Null out the input handlers for the prince
		//
		foreach( tInputTrigger inputTrigger in InputTriggers )
		{
			// Each inherited input trigger gets an empty handler, replacing whatever was
			// subscribed before.
			inputTrigger.OnTouchHandlers = delegate (System.Object sender, tInputTrigger.tInputTriggerEventArgs e) {};
		}
		
		// Hide the sword at first
		fEquipSword( false );
		mSword.fDisableSword();
		
		mStandardShot = GetComponent<tCameraShot>();
		if( mStandardShot != null )
		{
			tGame.Instance.CameraLogic.fAddShot( mStandardShot, true );
		}
		// Matching the ragdoll's total mass keeps the velocity hand-off between ragdoll and attack
		// root comparable in momentum.
		mAttackRoot.rigidbody.mass = PlayerRagdoll.fGetTotalMass();
		mAttackRoot.collider.enabled = false;
		
		mRoyalAbilityController = FindObjectOfType( typeof( tRoyalAbilityController ) ) as tRoyalAbilityController;

		// A zero MagicBurnRateScalar makes every burn formula, all of which multiply by it, spend
		// nothing.
		if( tGame.Instance.Player.PlayerState.Inventory.fSTORE_InfiniteMagicPresent() )
		{
			mStatsInstance.fSetStatValue( tScalingStat.tStatType.cStat_MagicBurnRateScalar, 0 );
		}

		if( tGame.Instance.Player.PlayerState.Inventory.fSTORE_RoyalTreatmentPresent() )
		{
			fGiveRoyalTreatment();
		}

		if( mSpinPrefab != null )
		{
			mSpinEffect = Instantiate( mSpinPrefab, transform.position, Quaternion.identity ) as ParticleSystem;
			mSpinEffect.transform.parent = mAttackRoot.transform;
			mSpinEffect.Stop();
			mSpinEffect.Clear();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		//
		// Remove the controlling camera shot.
		//
		tGame gameCopy = tGame.Instance;
		// The game singleton or its camera logic may already be gone during teardown.
		if( gameCopy != null && mStandardShot != null && gameCopy.CameraLogic != null )
		{
			gameCopy.CameraLogic.fRemoveShot( mStandardShot );
		}
		
		fDisassembleTriggers();
	}
	
	protected override void Update()
	{
		// Stops a spin effect left playing once the prince is no longer parented under the attack
		// root.
		if( mSpinEffect != null && mSpinEffect.isPlaying && ( !IsAttacking ) )
		{
			mSpinEffect.Stop();
		}
		
		base.Update();
		
		// The motion receives per-frame samples only while a press is held and input is enabled.
		if( !mHeld || !mInputEnabled )
			return;

		if( mCurrentMotion != null )
			mCurrentMotion.fAddUpdate();
		else
			tGame.fWarning( "tPrinceLogic.OnPress - no current motion registered." );
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}

	#endregion Unity Functions
	
	#region Touch Events
	public virtual void OnPress(bool isDown)
    {        
        if( !mInputEnabled )
            return;      
        
        //
        // On Press Down Event
        //
        if( isDown )
        {
			// Presses start only on the ground or while grabbing; a press in mid-air is ignored,
			// so mHeld stays false.
			if( !fComputeIsGrounded() && !IsGrabbing )
			{
				return;
			}
			
			mHeld = true;
			
			// Raised before the motion is fed: in Rest it triggers the move to Pick, whose enter
			// handler creates the new mCurrentMotion that receives this press.
			fGetStateMachine().fOnStateEvent( "OnDragBegin" );
			
			if( mCurrentMotion != null )
				mCurrentMotion.fAddOnPress( isDown );
			else
				tGame.fWarning( "tPrinceLogic.OnPress - no current motion registered." );
        }
        //
        // On Press Up Event
        //
        else if( mHeld )
        {
            mHeld = false;
			
			// The release sample goes to the motion before OnDragEnd, because leaving Pick reads
			// the motion and then nulls it.
			if( mCurrentMotion != null )
				mCurrentMotion.fAddOnPress( isDown );
			else
				tGame.fWarning( "tPrinceLogic.OnPress - no current motion registered." );
			
			fGetStateMachine().fOnStateEvent( "OnDragEnd" );
        }
    }
	#endregion Touch Events

	#region Ngui on events
	public virtual void OnDrag( Vector2 delta )
	{
		if( !mInputEnabled )
			return;
		
		// Sent even when nothing is held, which is how a falling prince gets air control; only
		// held drags feed the motion.
		fGetStateMachine().fOnStateEvent( "OnDragMove", new DragMoveEventArgs( delta ) );
		
		if( !mHeld )
			return;
		
		if( mCurrentMotion != null )
			mCurrentMotion.fAddOnDrag( delta, fScreenDeltaToWorld( delta ) );
		else
			tGame.fWarning( "tPrinceLogic.OnDrag - no current motion registered." );
	}
	#endregion Ngui on events
	
	#region Assemble/Disassemble Routines
	/// <summary>
	/// Subscribes the capsule, attack-volume and attack-root handlers; fDisassembleTriggers removes
	/// the same three.
	/// </summary>
	protected virtual void fAssembleTriggers()
	{
		if( mLogicForCapsule != null )
		{
			mLogicForCapsule.OnTriggerEnterHandlers += fOnRootCapsuleCollision;
		}

		if( mAttackVolume != null )
		{
			mAttackVolume.OnTriggerEnterHandlers += fOnEnterAttackVolume;
		}

		tColliderLogic rootCollider = mAttackRoot.GetComponent< tColliderLogic >();
		if( rootCollider != null )
		{
			rootCollider.OnCollisionEnterHandlers += fOnCollideAttackRoot;
		}
		else
		{
			tGame.fError( "tPrinceLogic.fAssembleTriggers - missing attack root collider." );
		}
	}
	
	protected virtual void fDisassembleTriggers()
	{
		if( mLogicForCapsule != null )
		{
			mLogicForCapsule.OnTriggerEnterHandlers -= fOnRootCapsuleCollision;
		}
		
		if( mAttackVolume != null )
		{
			mAttackVolume.OnTriggerEnterHandlers -= fOnEnterAttackVolume;
		}
		
		tColliderLogic rootCollider = mAttackRoot.GetComponent< tColliderLogic >();
		if( rootCollider != null )
		{
			rootCollider.OnCollisionEnterHandlers -= fOnCollideAttackRoot;
		}
		else
		{
			tGame.fError( "tPrinceLogic.fDisassembleTriggers - missing attack root collider." );
		}
	}
	#endregion Assemble/Disassemble Routines
	
	#region Class Defintions
    /// <summary>
    /// Carries a drag's screen delta to the Fall state's OnDragMove handler.
    /// </summary>
    private class DragMoveEventArgs : EventArgs
    {
        public DragMoveEventArgs( Vector2 d )
        {
            MoveDelta = d;
        }

        public Vector2 MoveDelta
        {
            get;
            set;
        }
    }

	/// <summary>
	/// Adds three drag events to tState2. A drag event is consumed, and returns true, only when
	/// this state has a handler for it; otherwise the base handles the name, so a transition on the
	/// same name fires only in states without a handler. Rest is a plain tState2 so that
	/// OnDragBegin reaches its transition to Pick.
	/// </summary>
	private class tRagdollState : tState2
	{
		public const string cOnDragBeginStateEvent = "OnDragBegin";
		public const string cOnDragMoveStateEvent = "OnDragMove";
		public const string cOnDragEndStateEvent = "OnDragEnd";

		public delegate void DragMoveEvent( object sender, DragMoveEventArgs args );

		public EventHandler OnDragBeginHandlers
		{
			get;
			set;
		}

		public DragMoveEvent OnDragMoveHandlers
		{
			get;
			set;
		}

		public EventHandler OnDragEndHandlers
		{
			get;
			set;
		}

		public override bool fOnStateEvent( string condition, EventArgs args )
		{
			switch( condition )
			{
			case cOnDragBeginStateEvent:
				if( OnDragBeginHandlers != null )
				{
					OnDragBeginHandlers( this, args );
					return true;
				}
				break;
			case cOnDragMoveStateEvent:
				if( OnDragMoveHandlers != null )
				{
					// Argument objects of any other type arrive as null after this cast.
					OnDragMoveHandlers( this, args as DragMoveEventArgs );
					return true;
				}
				break;
			case cOnDragEndStateEvent:
				if( OnDragEndHandlers != null )
				{
					OnDragEndHandlers( this, args );
					return true;
				}
				break;
			}

			return base.fOnStateEvent( condition, args );
		}
	}
	#endregion Class Definitions
	
	#region State machine response methods
	/// <summary>
	/// Transitions: Fall goes to Rest, Grab or Animate; Grab goes to Fall or Animate; Rest goes to
	/// Pick on OnDragBegin, or to Fall, Grab or Animate; Pick goes to Fall, Grab or Animate;
	/// Animate goes only to Fall. Pick never returns straight to Rest; it comes back through Fall's
	/// grounded check.
	/// </summary>
	protected override void fAssembleStateMachine()
	{
		base.fAssembleStateMachine();

		tStateMachine2 sm = fGetStateMachine();
		
		/*
		 * Fall
		 */
		tRagdollState fallState = new tRagdollState();
		fallState.DevelopName = cFallStateDevelopmentName;
		fallState.OnEnterHandlers += fOnEnterFall;
		fallState.OnFixedUpdateHandlers += fOnFixedUpdateFall;
		fallState.OnDragMoveHandlers += new tRagdollState.DragMoveEvent( fOnDragMoveFall ); /* This is a state specific combination of event args. */
		fallState.OnLeaveHandlers += fOnLeaveFall;
		sm.fAddState( fallState );
		
		/*
		 * Grab
		 */
		tRagdollState grabState = new tRagdollState();
		grabState.DevelopName = cGrabStateDevelopmentName;
		grabState.OnEnterHandlers += fOnEnterGrab;
		grabState.OnFixedUpdateHandlers += fOnFixedUpdateGrab;
		grabState.OnDragBeginHandlers += fOnDragBeginGrab;
		grabState.OnDragEndHandlers += fOnDragEndGrab;
		grabState.OnLeaveHandlers += fOnLeaveGrab;
		sm.fAddState( grabState );
		
		/*
		 * Rest
		 */
		tState2 restState = new tState2();
		restState.DevelopName = cRestStateDevelopmentName;
		restState.OnFixedUpdateHandlers += fOnFixedUpdateRest;
		sm.fAddState( restState );

		/*
		 * Pick
		 */
		tRagdollState pickState = new tRagdollState();
		pickState.DevelopName = cPickStateDevelopmentName;
		pickState.OnEnterHandlers += fOnEnterPick;
		pickState.OnFixedUpdateHandlers += fOnFixedUpdatePick;
		pickState.OnDragEndHandlers += fOnDragEndPick;
		pickState.OnLeaveHandlers += fOnLeavePick;
		sm.fAddState( pickState );

		/*
		 * Animate
		 */
		tState2 animateState = new tState2();
		animateState.DevelopName = cAnimateStateDevelopmentName;
		animateState.OnEnterHandlers += fOnEnterAnimate;
		animateState.OnFixedUpdateHandlers += fOnFixedUpdateAnimate;
		animateState.OnLeaveHandlers += fOnLeaveAnimate;
		sm.fAddState( animateState );

		tTransition2 goToRestFromFall = new tTransition2( restState, cOnRestStateEvent );
		fallState.fAddTransition( goToRestFromFall );
		
		tTransition2 goToGrabFromFall = new tTransition2( grabState, cOnGrabStateEvent );
		fallState.fAddTransition( goToGrabFromFall );
		
		tTransition2 goToFallFromGrab = new tTransition2( fallState, cOnFallStateEvent );
		grabState.fAddTransition( goToFallFromGrab );

		// Enable drag input
		tTransition2 goToPickFromRest = new tTransition2( pickState, "OnDragBegin" );
		restState.fAddTransition( goToPickFromRest );
		
		tTransition2 goToFallFromRest = new tTransition2( fallState, cOnFallStateEvent );
		restState.fAddTransition( goToFallFromRest );

		tTransition2 goToGrabFromRest = new tTransition2( grabState, cOnGrabStateEvent );
		restState.fAddTransition( goToGrabFromRest );
		
		// Disable drag input
		tTransition2 goToFallFromPick = new tTransition2( fallState, cOnFallStateEvent );
		pickState.fAddTransition( goToFallFromPick );
		
		tTransition2 goToGrabFromPick = new tTransition2( grabState, cOnGrabStateEvent );
		pickState.fAddTransition( goToGrabFromPick );
		
		tTransition2 goToAnimateFromFall = new tTransition2( animateState, cOnAnimateStateEvent );
		fallState.fAddTransition( goToAnimateFromFall );

		tTransition2 goToAnimateFromGrab = new tTransition2( animateState, cOnAnimateStateEvent );
		grabState.fAddTransition( goToAnimateFromGrab );

		tTransition2 goToAnimateFromRest = new tTransition2( animateState, cOnAnimateStateEvent );
		restState.fAddTransition( goToAnimateFromRest );

		tTransition2 goToAnimateFromPick = new tTransition2( animateState, cOnAnimateStateEvent );
		pickState.fAddTransition( goToAnimateFromPick );

		tTransition2 goToFallFromAnimate = new tTransition2( fallState, cOnFallStateEvent );
		animateState.fAddTransition( goToFallFromAnimate );
		
		sm.fSetCurrentState( fallState );
	}
	#endregion Class Definitions
	
	#region Assisting Methods
	
	private float fGetStat( tScalingStat.tStatType s )
	{
		// Every stat reads through mStatsInstance.
		return mStatsInstance.fGetStatValue( s );
	}
	
	private void fSetEnemyCollisions( bool enabled )
	{
		// Physics.IgnoreLayerCollision changes the global layer matrix, so every object on these
		// layers is affected, not just this prince.
		foreach( int i in mPrinceLayers )
		{
			foreach( int j in mEnemyLayers )
			{
				Physics.IgnoreLayerCollision( i, j, !enabled );
			}
		}
	}
	
	private void fGiveRoyalTreatment()
	{
		// Calls fRoyalTreatment on every power-up spawner present.
		tPowerUpSpawner[] powerUpSpawners = FindObjectsOfType( typeof( tPowerUpSpawner ) ) as tPowerUpSpawner[];
		foreach( tPowerUpSpawner powerUpSpawner in powerUpSpawners )
		{
			powerUpSpawner.fRoyalTreatment();
		}
	}

	#endregion Assisting Methods
		
	#region Falling State Callbacks
	private void fOnEnterFall( object sender, EventArgs args )
	{
		// A touch already down when the fall starts blocks air control until every touch has
		// lifted, so the swipe that caused the fall is not read again as steering.
		mAccumulatedAirControl = Vector3.zero;
		
		mInputActiveAtStartOfFall = Input.touchCount > 0;
		
		fStartMagicBurn();
	}
	
	private bool mInputActiveAtStartOfFall;
	private Vector3 mAccumulatedAirControl;
	private void fOnFixedUpdateFall( object sender, EventArgs args )
	{
		// Once no finger is down, later drags may steer.
		if( Input.touchCount == 0)
		{
			mInputActiveAtStartOfFall = false;
		}

		fSyncVelocityToCameraShot();
		
		fContinueMagicBurn();
		
		if( IsAttacking )
		{
			fUpdateAttack();
		}

		//
		// Check to see if we should go to the rest state.
		//
		if( fComputeIsGrounded() && fGetStateMachine().fOnStateEvent( cOnRestStateEvent ) )
		{
			return;
		}
	}
	
	private void fOnDragMoveFall( object sender, DragMoveEventArgs args )
	{
		if (mInputActiveAtStartOfFall)
		{
			if( Input.touchCount > 0 )
				return;
			else
				mInputActiveAtStartOfFall = false;
		}

		// Each axis maps separately by magnitude, then gets its sign back. Example: MaxVelocity 10
		// and a delta.x of -30 give a remap of 30 to 5, so deltaX is -5; the force is then -5 x 5
		// x 0.02 = -0.5 for a 0.02 s frame.
		float deltaX = fRemapToRange( Mathf.Abs( args.MoveDelta.x ), 0, mVelocityUpperRemap, 0, MaxVelocity ) * Mathf.Sign( args.MoveDelta.x );
		float deltaY = fRemapToRange( Mathf.Abs( args.MoveDelta.y ), 0, mVelocityUpperRemap, 0, MaxVelocity ) * Mathf.Sign( args.MoveDelta.y );
		
		Vector3 airControlForce =  new Vector3( deltaX, deltaY, 0 ) * cAirControlScalar * Time.deltaTime;
		mAccumulatedAirControl += airControlForce;

		// The accumulated sum is clamped to plus or minus 3, and the frame that crosses the cap
		// applies no force on that axis, so each fall gets a limited steering budget.
		if( Mathf.Abs( mAccumulatedAirControl.x ) > cAirControlDomain )
		{
			mAccumulatedAirControl.x = Mathf.Clamp( mAccumulatedAirControl.x, -cAirControlDomain, cAirControlDomain );
			airControlForce.x = 0;
		}

		if( Mathf.Abs( mAccumulatedAirControl.y ) > cAirControlDomain )
		{
			mAccumulatedAirControl.y = Mathf.Clamp( mAccumulatedAirControl.y, -cAirControlDomain, cAirControlDomain );
			airControlForce.y = 0;
		}

		if( IsAttacking )
		{
			// A kinematic attack root, such as during fMakeSpin, takes no air control.
			if( !mAttackRoot.rigidbody.isKinematic )
			{
				mAttackRoot.rigidbody.velocity += airControlForce;
			}
		}
		else
		{
			if( !PlayerRagdoll.Root.isKinematic )
			{
				// The limbs get 80% of the push uniformly and the root gets all of it, so the body
				// moves with the root instead of trailing.
				PlayerRagdoll.fAddUniformVector( airControlForce * 0.8f );
				PlayerRagdoll.Root.velocity += airControlForce;
			}
		}
	}

	private void fOnLeaveFall( object sender, EventArgs args )
	{
		mAccumulatedAirControl = Vector3.zero;
		
		// Attacks are restarted by leaving Grab or entering Pick when the sword is equipped.
		if( fSwordEquipped() )
		{
			fEndAttack();
		}
	}

	private void fStartMagicBurn()
	{
		// A free pass covers exactly one burn start.
		if( mNextOnesFree )
		{
			mNextOnesFree = false;
			mBurningMagic = false;
			return;
		}
		
		mBurningMagic = true;
		mPreviousPosition = this.Position;
	}
	
	private void fContinueMagicBurn()
	{
		if( !mBurningMagic )
			return;

		// Example: moving 2 units with an air-distance rate of 0.5 and a scalar of 1 spends 1
		// magic this step.
		float distance = ( this.Position - mPreviousPosition ).magnitude;
		mPreviousPosition = this.Position;
		fDecrementMagic( fGetStat( tScalingStat.tStatType.cStat_AirDistanceMagicBurnRate ) * fGetStat( tScalingStat.tStatType.cStat_MagicBurnRateScalar ) * distance );
	}
	#endregion Falling State Callbacks
	
	#region Attack State Callbacks
	private void fBeginAttack()
	{
		mLerpDirection = true;
			
		mOriginalQuaternion = transform.rotation;
		// The facing target is fixed once, from the x velocity at the moment the attack begins.
		if( PlayerRagdoll.Velocity.x < 0 )
		{
			mFinalQuaternion = Quaternion.AngleAxis( cLeft, Vector3.up );
		}
		else
		{
			mFinalQuaternion = Quaternion.AngleAxis( cRight, Vector3.up );
		}

		mRagdollAnimation.fBlendAnimation( "attack", mBlendDuration );
        mRagdollAnimation.fSetAnimationTimeScale( 2 );
		
		// Attaching hands the ragdoll's current velocity to the attack root, so the prince has to
		// be moving correctly before this call.
		fAttachToFollowedRoot();

		mAttackRoot.GetComponent< tColliderLogic >().EventForwardingEnabled = true;
		mAttackVolume.EventForwardingEnabled = true;

		AudioSource soundSource = GetComponent<AudioSource>();
		soundSource.loop = true;
		soundSource.clip = mSpinSound;
		soundSource.Play();
		
		// Restarting the burn here resets the distance baseline to the attack root's position, and
		// it consumes any free pass.
		fStartMagicBurn();
		mAttackStartedTime = Time.time;
		
		
		if( mSpinEffect != null )
		{
			mSpinEffect.Play();
		}
	}
	
	private void fEndAttack()
	{
		if( mSpinEffect != null )
		{
			mSpinEffect.Stop();
			mSpinEffect.Clear();
		}
		
		// Everything after this point undoes an attach, so it is skipped when no attack is in
		// progress.
		if( !IsAttacking )
			return;
		
		mRagdollAnimation.fStopAnimation();
		
		// Detaching copies the attack root's velocity back onto the ragdoll.
		fDetachFromFollowedRoot();
		
		mLerpDirection = false;

		mAttackVolume.EventForwardingEnabled = false;
		
		AudioSource soundSource = GetComponent<AudioSource>();
		soundSource.Stop();
	}
	
	private void fUpdateAttack()
	{
		// Removing the sword mid-attack raises Fall; in Pick this leaves the state, and in Fall
		// there is no Fall transition, so nothing happens.
		if( IsAttacking && !fSwordEquipped() )
		{
			fGetStateMachine().fOnStateEvent( cOnFallStateEvent );
			return;
		}
		
		if( fComputeIsGrounded() && fGetStateMachine().fOnStateEvent( cOnRestStateEvent ) )
		{
			return;
		}

		if( mLerpDirection )
		{
		
			// Example: 0.1 s into the attack, fInterpolationValuef(0.1, 0.25) sets the blend;
			// after 0.25 s the rotation snaps to the final facing and the lerp stops.
			float dt = Time.time - mAttackStartedTime;
			
			if( dt <= cLerpDirectionTime )
			{
				float value = tComponent.fInterpolationValuef( dt, cLerpDirectionTime );
				transform.rotation = Quaternion.Lerp( mOriginalQuaternion, mFinalQuaternion, value );
			}
			else
			{
				transform.rotation = Quaternion.Lerp( mOriginalQuaternion, mFinalQuaternion, 1f );
				mLerpDirection = false;
			}
		}
	}
	
	private void fOnEnterAttackVolume( System.Object sender, tTriggerLogic.tTriggerEventArgs e )
	{
		if( !IsAttacking )
		{
			return;
		}
		
		// Contacts are filtered in order: the magnet sphere and player controllers are ignored,
		// slimes are damaged, and breakables are shattered.
		if( e.Tripper.gameObject == mMagnetTrigger.gameObject )
		{
			return;
		}

		tPlayerController pcScript = e.Tripper.GetComponent< tPlayerController >();
		if( pcScript != null )
		{
			return;
		}

		tSlimeCharacterLogic slimeScript = e.Tripper.GetComponent< tSlimeCharacterLogic >();
		if( slimeScript != null )
		{
			tAttackContext context = new tAttackContext( gameObject, -mDamageToDeal, Vector3.zero );
			
			e.Tripper.gameObject.SendMessage( "fOnAttacked", context, SendMessageOptions.DontRequireReceiver );
			
			if( mHitPrefab != null )
			{
				GameObject hitObject = Instantiate( mHitPrefab.gameObject, transform.position, Quaternion.identity ) as GameObject;
				hitObject.transform.LookAt( slimeScript.Center );
				// The factor converts radians to degrees; Acos of the dot with +X gives 0 to 180
				// degrees, so hits above and below the same horizontal offset get the same
				// particle rotation.
				float angle = 57.2957795f * Mathf.Acos( Vector3.Dot( Vector3.right, ( slimeScript.Center - transform.position).normalized ) );
				hitObject.particleSystem.startRotation = angle;
			}

			// Bat slimes are hit without the hit-stall slowdown.
			if( !( slimeScript is tSlimeBatLogic ) )
			{
				tGame.Instance.fHitEffect( mHitStallTimeScale, mHitStallLength );
			}
			
			return;
		}

		tBreakable breakableScript = e.Tripper.GetComponent< tBreakable >();
		if( breakableScript != null )
		{
			// Breakables receive a fixed 40-unit force pointing away from the prince.
			breakableScript.fBreakWithForce( gameObject, ( e.Tripper.transform.position - transform.position ).normalized * 40 );
			return;
		}
	}

	private void fOnCollideAttackRoot( System.Object sender, tColliderLogic.tCollisionEventArgs e )
	{
		// Catch early returns
		if( !IsAttacking ) return;
		if( IsPicking ) return;
		
		if( e.Collision.gameObject == mMagnetTrigger.gameObject )
		{
			return;
		}

		tPlayerController player = e.Collision.transform.GetComponent<tPlayerController>();
		if( player != null )
		{
			return;
		}
		
		// Only level geometry is handled; other collisions of the attack root are left to physics.
		int rollableWorldLayer = LayerMask.NameToLayer( "LevelCollider" );
		if( e.Collision.gameObject.layer == rollableWorldLayer )
		{
			Vector3 normal = e.Collision.contacts[0].normal;
			Vector3 relative = e.Collision.relativeVelocity;
			
			// A contact normal with any upward component counts as floor and ends the attack;
			// vertical walls and ceilings bounce instead.
			float cosTheta = Vector3.Dot( normal, Vector3.up );
			if( cosTheta > Mathf.Epsilon )
			{
				fEndAttack();
			}
			else
			{
				// Reflects across the normal. Example: relative (-5,0,0) with normal (-1,0,0)
				// gives a dot of 5, so 2 x 5 x n - r = (-5,0,0), and the prince is set to 80% of
				// it, (-4,0,0).
				Vector3 reflected = 2 * Vector3.Dot( relative, normal ) * normal - relative;
				fSetPrinceVelocity( reflected * 0.8f );
			}
		}
	}
	#endregion Attack State Callbacks
	
	#region Grab State Callbacks
	private void fOnEnterGrab( object sender, EventArgs args )
	{
		Attached = false;
		// While grabbing, the hand's joint rotates freely about every axis and the hand body only
		// has its Y rotation frozen; fOnLeaveGrab locks the joint again.
		ConfigurableJoint cjComponent = mGrabHand.gameObject.GetComponent< ConfigurableJoint >();
		if( cjComponent != null )
		{
			mGrabHand.rigidbody.constraints = RigidbodyConstraints.FreezeRotationY;
			cjComponent.angularXMotion = ConfigurableJointMotion.Free;
			cjComponent.angularYMotion = ConfigurableJointMotion.Free;
			cjComponent.angularZMotion = ConfigurableJointMotion.Free;
			cjComponent.projectionMode = JointProjectionMode.PositionAndRotation;
		}
		
		// With the king ability active, enemies cannot collide with the prince while it is
		// grabbing.
		if( mRoyalAbilityController.fGetKingAbilityActive() )
		{
			fSetEnemyCollisions( false );
		}
	}
	
	private void fOnFixedUpdateGrab( System.Object sender, EventArgs args )
	{
		fSyncVelocityToCameraShot();
		
		// Attaching is deferred to the first fixed update in Grab: the hand snaps to the
		// controller's attach point and a hinge joins it to the controller's body.
		if( !Attached )
		{
			Vector3 attachPoint = GrabNode.fGetAttachPoint( transform.position );
			Attached = true;
			mGrabHand.transform.position = attachPoint;
			GrabNode.fOnConnected();
			
			HingeJoint hingeJoint = mGrabHand.gameObject.AddComponent< HingeJoint > ();
			hingeJoint.connectedBody = GrabNode.AttachPrinceTo;
		}
		else if( mInputEnabled )
		{
			// After attaching, the controller drives the grab each step from the hold flag.
			GrabNode.fControlGrabState( this, mHeld );
		}
	}

	private void fOnLeaveGrab( System.Object sender, EventArgs args )
	{
		ConfigurableJoint cjComponent = mGrabHand.gameObject.GetComponent< ConfigurableJoint >();
		if( cjComponent != null )
		{
			mGrabHand.rigidbody.constraints = RigidbodyConstraints.None;
			cjComponent.angularXMotion = ConfigurableJointMotion.Locked;
			cjComponent.angularYMotion = ConfigurableJointMotion.Locked;
			cjComponent.angularZMotion = ConfigurableJointMotion.Locked;
			cjComponent.projectionMode = JointProjectionMode.PositionAndRotation;
		}

		// Removes the hinge added on attach; GrabNode is cleared here as well as in fReleaseGrab.
		Destroy( mGrabHand.GetComponent< HingeJoint >() );
		Attached = false;
		GrabNode = null;

		// Enemy collisions are restored on every exit, whether or not they were turned off.
		fSetEnemyCollisions( true );
		
		if( fSwordEquipped() )
		{
			fBeginAttack();
		}
	}
		
	private void fOnDragBeginGrab( System.Object sender, EventArgs args )
	{
		if( GrabNode == null )
		{
			return;
		}
		
		// Each drag while grabbing starts a new motion, so the swipe measured on release is only
		// the latest drag.
		mCurrentMotion = new tMotion();
		GrabNode.fOnDragBegin( this );
	}
	
	private void fOnDragEndGrab( System.Object sender, EventArgs args )
	{
		if( GrabNode == null )
		{
			return;
		}

		GrabNode.fOnDragEnd( this );
	}
	
	private void OnGrabNodeRelease( tGrabController gc )
	{
		if( gc.ExitVelocity.sqrMagnitude > 0 )
		{
			// A zero exit velocity launches nothing. Otherwise the cap is the larger of
			// MaxVelocity and the controller's own cap, so a controller can fling the prince past
			// normal speed.
			fDoEndOfSwipeStuff( gc.ExitVelocity, Mathf.Max( MaxVelocity, gc.MaxExitVelocity ) );
		}
		mNextOnesFree = !gc.UsesMagic;

		fReleaseToFall();
	}
	#endregion Grab State Callbacks

	#region Rest State Callbacks
	private void fOnFixedUpdateRest( System.Object sender, EventArgs args )
	{
		fSyncVelocityToCameraShot();
	}
	#endregion Rest State Callbacks
	
	#region Pick State Callbacks
	private void fOnEnterPick( System.Object sender, EventArgs args )
	{
		// Vector3.Exclude(forward) drops the z component, so picking works in the z = 0 plane.
		PickCenter = Vector3.Exclude( Vector3.forward, tGame.Instance.CameraLogic.fWorldPosition( (Vector3)(UICamera.lastTouchPosition) )  );
		mRagdollInitialTouchOffset = ( Vector3.Exclude( Vector3.forward, BoneZPlane.rigidbody.position ) - PickCenter ) + Vector3.up * cLevitateDistance;
		
		tTargetTransform trackingScript = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponent<tTargetTransform>();
		if( trackingScript != null )
		{
			// The camera holds still while the player drags, and releasing resumes follow.
			trackingScript.fSuspendFollow();
		} 
        
		mCurrentMotion = new tMotion();
		
		if( fSwordEquipped() )
		{
			fBeginAttack();
		}
	}
	
	private void fOnFixedUpdatePick( System.Object sender, EventArgs args )
	{
		fSyncVelocityToCameraShot();
		
		if( !mHeld || !mInputEnabled )
			return;
		
		if( IsAttacking )
		{
			fUpdateAttack();
		}
		
		Vector3 currentTouch = Vector3.Exclude( Vector3.forward, tGame.Instance.CameraLogic.fWorldPosition( (Vector3)(UICamera.lastTouchPosition) ) );
		// Leaving PickRadius around the original touch drops the prince into Fall.
		if( mDisregardPickRadius || ( currentTouch - PickCenter ).magnitude < PickRadius  )
		{		
			Vector3 currentRootPosition = Vector3.Exclude( Vector3.forward, BoneZPlane.rigidbody.position ) - mRagdollInitialTouchOffset;
			Vector3 pickVector = ( currentTouch - currentRootPosition );

            // Steers by velocity proportional to the distance to the target. Example: a target 2
            // units away with a mass of 1.5 gives 3, clamped to MaxVelocity.
            fSetPrinceVelocity( Vector3.ClampMagnitude( pickVector * BoneZPlane.rigidbody.mass, MaxVelocity) );
            
            if( mUseAirMagicBurning )
            {
				fDecrementMagic( fGetStat( tScalingStat.tStatType.cStat_HoldMagicBurnRate ) * fGetStat( tScalingStat.tStatType.cStat_MagicBurnRateScalar ) * Time.fixedDeltaTime );
            }
		}
		else
		{
			fReleaseToFall();
		}
	}
	
	private void fOnDragEndPick( System.Object sender, EventArgs args )
	{
		fReleaseToFall();
	}
		
    /// <summary>
    /// Maps linearly and then clamps to the new range. Example: (30, 0, 60, 0, 10) gives 5, while
    /// 90 would give 15, clamped to 10. A zero-sized input range logs an error and returns newMin.
    /// </summary>
    private static float fRemapToRange( float val, float oldMin, float oldMax, float newMin, float newMax )
    {
        float oldRange = oldMax - oldMin;        
        if( oldRange == 0 )
        {
            tGame.fError( "fRemapToRange: input range is zero-sized." );
            return newMin;
        }
        
        float newVal = newMin + ( ( val - oldMin ) * ( newMax - newMin ) ) / oldRange;

        return Mathf.Clamp( newVal, newMin, newMax );
    }
		
	private void fOnLeavePick( System.Object sender, EventArgs args )
	{
		fReleasePick();
		
		// The order matters: ending the attack first moves the attack root's velocity onto the
		// ragdoll root that the launch reads, and the attack restarted afterward picks up the
		// launch velocity.
		if( fSwordEquipped() )
		{
			fEndAttack();
		}
		
        // The return involves a convert from the pick constraint to falling
        fDoEndOfSwipeStuff( PlayerRagdoll.Root.velocity, MaxVelocity );
		
		// Set up attack again
		if( fSwordEquipped() )
		{
			fBeginAttack();
		}

		mRagdollInitialTouchOffset = Vector3.zero;
		PickCenter = Vector3.zero;

		// Cleared only after fDoEndOfSwipeStuff, which reads the motion's inflection.
		mCurrentMotion = null;
	}
	
	private void fDecrementMagic( float decrementAmount )
	{
        // Disabled input, as during spin and animation, also stops spending.
        if( mInfiniteMagic || !mInputEnabled )
        {
            return;
        }
        
		// Subtracts from the magic meter as a value change through the stats system.
		mStatsInstance.fUpdateStatValue( tScalingStat.tStatType.cStat_MagicMeter, tBuff.tChangeType.cChangeType_Value, -decrementAmount );
	}

	#endregion Pick State Callbacks

	#region Animate State Callbacks
	private void fOnEnterAnimate( System.Object sender, EventArgs args )
	{
	}
	
	private void fOnLeaveAnimate( System.Object sender, EventArgs args )
	{
		// The ragdoll root's pose is captured before the animation is stopped and then copied onto
		// this transform, which takes physics back with gravity on.
		Vector3 origPos = PlayerRagdoll.Root.transform.position;
		Quaternion origRot = PlayerRagdoll.Root.transform.rotation;
		Vector3 origScale = PlayerRagdoll.Root.transform.localScale;
		
		mRagdollAnimation.fStopAnimation();
		
		fSetInputEnabled( true );
		
		transform.position = origPos;
		transform.rotation = origRot;
		transform.localScale = origScale;
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
	}
	
	private void fOnFixedUpdateAnimate( System.Object sender, EventArgs args )
	{
	    // Finishing the clip is the only exit this state starts itself.
	    if( mRagdollAnimation.fDonePlaying() )
	    {
	        fGetStateMachine().fOnStateEvent( cOnFallStateEvent );
	    }
	}
	#endregion Animate State Callbacks
	
	#region General Methods
	private bool fReleaseGrab()
	{
		if( GrabNode != null )
		{
			// Only an attached hand has to be disconnected and end its drag.
			if( Attached )
			{
				GrabNode.fOnDisconnected();
				GrabNode.fOnDragEnd( this );
			}
			
			// A successful Fall transition also runs fOnLeaveGrab. A refused event is an error
			// only while still in Grab, because a GrabNode can be set without Grab ever being
			// entered.
			if( fGetStateMachine().fOnStateEvent( cOnFallStateEvent ) )
			{
				GrabNode = null;
				return true;
			}
			else if( fGetStateMachine().fGetCurrentState().DevelopName == cGrabStateDevelopmentName )
			{
				tGame.fError( "tPrinceLogic.fReleaseGrab - Failure to move to fall state. This transition must succeed." );
			}
		}

		return false;
	}
	
	private void fReleasePick()
	{
		mHeld = false;
		mBurningMagic = false;
		
		tTargetTransform trackingScript = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponent<tTargetTransform>();
		if( trackingScript != null )
		{
			trackingScript.fResumeFollow();
		} 
		
		// Every pick release makes the next burn start free.
		mNextOnesFree = true;
	}

	private void fAttachToFollowedRoot()
	{
		// Swaps the hierarchy: the attack root takes the prince's position and parent, and the
		// prince becomes its child and goes kinematic, so it rides along.
		mAttackRoot.transform.position = transform.position;
		mAttackRoot.transform.parent = transform.parent;

		transform.parent = mAttackRoot.transform;
		mAttackRoot.rigidbody.useGravity = true;
		mAttackRoot.rigidbody.isKinematic = false;
		mAttackRoot.rigidbody.velocity = fGetRagdollVelocity() * mAttackSpeedScalar;
		mAttackRoot.collider.enabled = true;

		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
	}
	
	private void fDetachFromFollowedRoot()
	{
		// The inverse of the attach: the prince returns to the root's place and parent, and the
		// root is parked as the prince's child.
		transform.position = mAttackRoot.transform.position;
		transform.parent = mAttackRoot.transform.parent;
		mAttackRoot.transform.parent = transform;
		
		// The velocity is read before the switch to kinematic so the ragdoll can inherit it.
		Vector3 velocityOnGet = mAttackRoot.rigidbody.velocity;
		mAttackRoot.rigidbody.useGravity = false;
		mAttackRoot.rigidbody.isKinematic = true;
		mAttackRoot.collider.enabled = false;		
		
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		fSetRagdollVelocity( velocityOnGet );
	}

	private void fReleaseToFall()
	{
		mHeld = false;
		
		tTargetTransform trackingScript = tGame.Instance.CameraLogic.fGetCurrentCamera().GetComponent<tTargetTransform>();
		if( trackingScript != null )
		{
			trackingScript.fResumeFollow();
		} 
		
		fGetStateMachine().fOnStateEvent( cOnFallStateEvent );
	}
	
	private void fSyncVelocityToCameraShot()
	{
		mStandardShot.fSetVelocity( fGetPrinceVelocity() ); 
	}
	#endregion General Methods
	
	#region Collider Propert Alteration
	private static void fSetRagdollFrictionInternal( float newFriction, Transform parentTransformComponent )
	{
		// Depth-first over the whole hierarchy; in Unity, Collider.material returns a per-collider
		// instance, so the shared physics material asset is not changed.
		Collider c = parentTransformComponent.collider;
		if( c != null )
		{
			c.material.dynamicFriction = newFriction;
			c.material.staticFriction = newFriction;
		}

		foreach( Transform t in parentTransformComponent )
		{
			fSetRagdollFrictionInternal( newFriction, t );
		}
	}
	
	private void fSetMagnetRadius( float newRadius )
	{
		if( mMagnetTrigger == null )
		{
			tGame.fWarning( "mMagnetCollider must be set on tPrinceLogic for magnetic aura to have an effect." );
			return;
		}
		
		mMagnetTrigger.radius = newRadius;
		// The sphere is active only for radii above 1: a radius of 0.5 hides it and 2 shows it.
		mMagnetTrigger.gameObject.SetActive(  ( newRadius > 1f ) );
	}
	#endregion Collider Propert Alteration
    
    #region Ragdoll Magic Burn Methods
    private void fSetRagdollVelocityByTechnique( Vector3 velocity, float maxVelocity )
    {
        if( mLimbType == eLimbType.Standard )
        {
			// Each branch clamps the root velocity to maxVelocity before applying it, but the
			// branches scale the root and limbs in different ways.
			PlayerRagdoll.fClampRagdollVelocity( maxVelocity * mLimbSpeedScalar );
			PlayerRagdoll.fSetRootVelocity( Vector3.ClampMagnitude( velocity, maxVelocity ) );
        }
        else if( mLimbType == eLimbType.Root )
        {
			PlayerRagdoll.fSetRootVelocity( Vector3.ClampMagnitude( velocity, maxVelocity ) );
        }
        else if( mLimbType == eLimbType.WholeRagdoll )
        {
			PlayerRagdoll.fSetVelocity( Vector3.ClampMagnitude( velocity, maxVelocity ) );
        }
        else if( mLimbType == eLimbType.RootLimbTweaks )
        {
            Vector3 newRootVelocity = Vector3.ClampMagnitude( velocity, maxVelocity );
			PlayerRagdoll.fSetRootVelocity( newRootVelocity );
            PlayerRagdoll.fSetLimbVelocity( newRootVelocity * mLimbSpeedScalar );
            PlayerRagdoll.fAddTweakVectors( mTweakMagnitude );
        }
        else if( mLimbType == eLimbType.AddedLimbs )
        {
            Vector3 newRootVelocity = Vector3.ClampMagnitude( velocity, maxVelocity );
			PlayerRagdoll.fSetRootVelocity( newRootVelocity );
            if( newRootVelocity.sqrMagnitude > 0.001f )
            {
                PlayerRagdoll.fAddUniformVector( newRootVelocity.normalized * mLimbSpeedScalar );
            }
        }
        else if( mLimbType == eLimbType.AngularTweaks )
        {
            Vector3 newRootVelocity = Vector3.ClampMagnitude( velocity, maxVelocity );
            PlayerRagdoll.fSetRootVelocity( newRootVelocity * mLimbSpeedScalar );
            PlayerRagdoll.fSetLimbVelocity( newRootVelocity );
            PlayerRagdoll.fAddTweakAngles( maxVelocity);
        }

		// Applies to every branch: the cost follows the ragdoll's total speed after the velocities
		// are set.
		fDecrementMagic( PlayerRagdoll.fGetTotalSpeed() * fGetStat( tScalingStat.tStatType.cStat_ForceMagicBurnRate ) * fGetStat( tScalingStat.tStatType.cStat_MagicBurnRateScalar ) );
    }
    
    
	private void fDoEndOfSwipeStuff(Vector3 inputVelocity, float maxVelocity)
	{
		// Without a recorded motion, the release velocity is used unchanged.
		if( mCurrentMotion == null )
		{
			fSetRagdollVelocityByTechnique( inputVelocity, maxVelocity );
			return;
		}

		mCurrentMotion.fCalculateInflection();
		
		float inflectionTime              = mCurrentMotion.InflectionTime;
		Vector3 inflectionVector          = mCurrentMotion.InflectionVector;
		
		// Example: an inflection vector (3,4,0) over 0.5 s gives 10. With a 6-unit release speed,
		// Fastest launches along the inflection direction at 10, and FastestByRoot keeps the
		// release direction at 10.
		float inflectionVelocityMagnitude = inflectionVector.magnitude / inflectionTime;
		
		inflectionVector = inflectionVector / inflectionTime;
		
		if( mMotionType == eMotionType.FastestByRoot )
		{
			if( inputVelocity.magnitude < inflectionVelocityMagnitude )
			{
				fSetRagdollVelocityByTechnique( inflectionVector.magnitude * inputVelocity.normalized, maxVelocity );
			}
			else
			{
				fSetRagdollVelocityByTechnique( inputVelocity, maxVelocity );
			}
		}
		else if( mMotionType == eMotionType.Fastest )
		{
			if( inputVelocity.magnitude < inflectionVelocityMagnitude )
			{
				fSetRagdollVelocityByTechnique( inflectionVector.normalized * ( inflectionVelocityMagnitude ), maxVelocity );
			}
			else
			{
				fSetRagdollVelocityByTechnique( inputVelocity, maxVelocity );
			}
		}
		else
		{
			fSetRagdollVelocityByTechnique( inputVelocity, maxVelocity );
		}
		
		// Reports the requested, inflection and resulting speeds back to the motion.
		this.mCurrentMotion.fReportSpeeds( inputVelocity.magnitude, inflectionVelocityMagnitude, PlayerRagdoll.fGetTotalSpeed(), PlayerRagdoll.fGetTotalForce() );
    }
    #endregion Magic Bruning Methods
	
	#region Message Handlers
	private void fOnAttacked( tAttackContext context )
	{
		// fMakeFall already raises Fall, and the second raise has no effect once in Fall.
		fMakeFall();
		fGetStateMachine().fOnStateEvent( cOnFallStateEvent );

        // A zero launch velocity leaves the ragdoll's current motion as it is.
        if( context.mLaunchVelocity != Vector3.zero )
        {
			PlayerRagdoll.fSetRootVelocity( context.mLaunchVelocity );
        }
        
        // Defense always answers with zero in its numeric slot and echoes the attacker's launch
        // velocity.
        tDefendContext defendContext = new tDefendContext( gameObject, 0, context.mLaunchVelocity );
		context.mOnDefendCallback( defendContext );
	}

	private void fOnRootCapsuleCollision( System.Object sender, tTriggerLogic.tTriggerEventArgs args )
	{
		Collider tripper = args.Tripper;
		if( tripper == null )
		{
			return;
		}
		
		// Touching a grab controller starts a grab only when not already grabbing.
		tGrabController grabComponent = tripper.gameObject.GetComponent< tGrabController >();
		if( grabComponent != null && !IsGrabbing )
		{
			GrabNode = grabComponent;

			// GrabNode is set before the event so the Grab handlers can use it; if a state such as
			// Animate refuses the event, it is reverted.
			if( !fGetStateMachine().fOnStateEvent( cOnGrabStateEvent ) )
			{
				GrabNode = null;
			}

			return;
		}
	}
	
	private void fOnStatUpdate( tScalingStat.tStatType statType )
	{
		// Only the MagneticPull and Slide stats change anything here; any other stat is ignored.
		if( statType == tScalingStat.tStatType.cStat_MagneticPull )
		{
			fSetMagnetRadius( fGetStat( statType ) );
			
			return;
		}
		
		if( statType == tScalingStat.tStatType.cStat_Slide )
		{
			fSetSlidey( fGetStat( statType ) );
			
			return;
		}
	}
	
	/// <summary>Temporarily turns off prince so he can be brought back into play somewhere with a new velocity.</summary>
	private void fOnBite( Vector3 restPosition )
	{
		// The attack is ended before the rigidbody is frozen and the renderers hidden, and
		// mReturnToAttack lets fOnSpit restore it.
		fMakeFall();
		fGetStateMachine().fOnStateEvent( cOnFallStateEvent );

		PlayerRagdoll.fEnablePhysics( false );
		
		mReturnToAttack = IsAttacking;
		if( mReturnToAttack )
		{
			fEndAttack();
		}
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		 
		InfernoShield = FindObjectOfType( typeof( tBurstAbility ) ) as tBurstAbility;
		 
		if( InfernoShield != null )
		{ 			
			InfernoShield.gameObject.SetActive( false );
		}
		
		Renderer[] children = gameObject.GetComponentsInChildren< Renderer > ();
		foreach( Renderer child in children )
		{
			child.enabled = false;
		}
		
		PlayerRagdoll.gameObject.transform.position = restPosition;
	}
	
	/// <summary>Call when the prince is out of the mouth and can go about doing his business.</summary>
	private void fOnSpit( tLaunchContext launchContext)
	{
		rigidbody.constraints = RigidbodyConstraints.None;
		
		if( InfernoShield != null )
		{
			InfernoShield.gameObject.SetActive( true );
		}
		
		// Pose and physics come back before the attack restarts, so the attack root inherits the
		// launch velocity.
		PlayerRagdoll.gameObject.transform.position = launchContext.mPosition;
		PlayerRagdoll.gameObject.transform.rotation = launchContext.mRotation;
		PlayerRagdoll.fEnablePhysics( true );
		PlayerRagdoll.fSetVelocity( launchContext.mVelocity );
		
		 
		if( mReturnToAttack )
		{
			fBeginAttack();
		}

		Renderer[] children = gameObject.GetComponentsInChildren< Renderer > ();
		foreach( Renderer child in children )
		{
			child.enabled = true;
		}
	}
	#endregion Message Handlers
	
	#region Level Demo Debugging
	/// <summary>
	/// IMGUI calls, so this only works during OnGUI. It returns +stepSize, -stepSize or 0 for the
	/// caller to add, and the square buttons, sized by label height, sit right of the box.
	/// </summary>
	public float fAdjustmentEntry( Rect labelRect, string label, float val, float stepSize )
    {
        GUI.Box( labelRect, label + ": " + val.ToString() );
        if( GUI.Button( new Rect( labelRect.xMax, labelRect.yMin, labelRect.height, labelRect.height ), "+" ) )
        {
			if( mMotionDebugger != null )
			{
				mMotionDebugger.fRemoveLast();
			}
            return stepSize;
        }
        else if( GUI.Button( new Rect( labelRect.xMax + labelRect.height, labelRect.yMin, labelRect.height, labelRect.height ), "-" ) )
        {
            if( mMotionDebugger != null )
			{
				mMotionDebugger.fRemoveLast();
			}
            return -stepSize;
        }
        else
        {
            return 0;
        }
    }
        
    /// <summary>
    /// Returns the flipped value when clicked, otherwise val unchanged.
    /// </summary>
    public bool fToggleEntry( Rect labelRect, string label, bool val )
    {
        if( GUI.Button( labelRect, label + ": " + val.ToString() ) )
        {
			if( mMotionDebugger != null )
			{
				mMotionDebugger.fRemoveLast();
			}
            return !val;
        }
        else
        {
            return val;
        }
    }
	#endregion Level Demo Debugging
}
