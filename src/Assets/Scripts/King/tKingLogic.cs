using System;
using UnityEngine;

/// <summary>
/// The apex of the game.
/// Player needs to control us to certain regions of space in the level
/// in order to win the game.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class tKingLogic : MonoBehaviour
{
	#region Message Ids
	// Messages the King sends OUT (to find interested parties on his own!)
	public const string cKingCollisionMessage = "fOnKingCollision";

	//# Messengers He Looks For
	public const string cKingFinalState = "KingFinalState";
	public const string cExitRunState = "ExitRun";

	// States the King consumes internally
	public const string cSwipeUpEventId = "SwipeUpDetected";
	public const string cSwipeLeftRightEventId = "SwipeHorizontalDetected";
	private const string cKingWallCollision = "KingWallCollision";
	private const string cLevelCollision = "LevelCollision";
	private const string cGroundCollision = "GroundCollision";
	#endregion

	#region Member Variables
	/// <summary>
	/// Ye olde state machine
	/// </summary>
	private tStateMachine		mStateMachine;
	/// <summary>
	/// I do my business
	/// </summary>
	private tGrabController		mGrabController;

	#region Editor Variables
	/// <summary>
	/// The trigger volume we can receive input in
	/// </summary>
	[SerializeField]
	private Collider			mInputTrigger;
	/// <summary>
	/// The trigger the King uses to grab anything on the ground
	/// </summary>
	[SerializeField]
	private Collider			mGrabTrigger;
	#region Animations
	/// <summary>
	/// The animation we play when we appear in the world
	/// </summary>
	[SerializeField]
	private AnimationClip		mSpawnAnim;
	/// <summary>
	/// The animation we play when we are waiting for commands
	/// </summary>
	[SerializeField]
	private AnimationClip		mIdleAnim;
	/// <summary>
	/// The animation we play when we receive a move right command
	/// </summary>
	[SerializeField]
	private AnimationClip		mRunRightAnim;
	/// <summary>
	/// The animation we play when we receive a move left command
	/// </summary>
	[SerializeField]
	private AnimationClip		mRunLeftAnim;
	/// <summary>
	/// The animation we play when we are connected to the ground plane
	/// </summary>
	[SerializeField]
	private AnimationClip		mRunAnim;
	/// <summary>
	/// The animation we play when we collide with a player
	/// </summary>
	[SerializeField]
	private AnimationClip		mBreakthroughAnim;
	/// <summary>
	/// The animation we when we collide with a wall
	/// </summary>
	[SerializeField]
	private AnimationClip		mKnockbackAnim;
	#endregion
	#region Sounds
	/// <summary>
	/// The sound we play when we are running on the ground plane
	/// </summary>
	[SerializeField]
	private AudioClip			mRunAudioClip;
	[SerializeField]
	private AudioClip			mJumpAudioClip;
	#endregion
	/// <summary>
	/// How fast we run after receiving a swipe in x-axis
	/// </summary>
	[SerializeField]
	private float				mRunSpeed = 7f;
	/// <summary>
	/// How fast we move when we're on the ground
	/// </summary>
	[SerializeField]
	private float				mRunForce = 400f;
	/// <summary>
	/// How high we jump after receiving a swipe in y-axis
	/// </summary>
	[SerializeField]
	private float				mJumpVelocity = 8f;
	#endregion
	#endregion

	#region Accessors
	/// <summary>
	/// The rate of acceleration when KIng is moving on the ground.
	/// </summary>
	public float RunForce
	{
		get
		{
			return mRunForce;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Enables or disables the input trigger
	/// </summary>
	/// <param name="enabled">Whether we want the input trigger to receive events or not</param>
	public void fSetInputEnabled( bool enabled )
	{
		if( mInputTrigger != null )
		{
			mInputTrigger.GetComponent< tInputTriggerLogic >().enabled = enabled;
		}
	}

	/// <summary>
	/// Airscaper that claims King hit a wall
	/// </summary>
	/// <remarks>
	/// Used during the tutorial to demonstrate the wall-scraping mechanism of the game
	/// </remarks>
	public void fCauseStop()
	{
		mStateMachine.fSendStateEvent( cKingWallCollision );
		nMessenger.tMessenger.fInvoke( cExitRunState );
	}

	/// <summary>
	/// Turns the King to the right and starts him running
	/// </summary>
	public void fRunRight()
	{
		// turn him
		transform.forward = Vector3.right;
		mStateMachine.fSendStateEvent( cSwipeLeftRightEventId );
	}

	/// <summary>
	/// Turns the King to the left and starts him running
	/// </summary>
	public void fRunLeft()
	{
		// turn him
		transform.forward = Vector3.left;
		mStateMachine.fSendStateEvent( cSwipeLeftRightEventId );
	}
	#endregion

	#region Unity Events
	// Use this for initialization
	void Start()
	{
		if( mGrabController == null )
		{
			mGrabController = GetComponentInChildren< tGrabController >();
			mGrabController.OnReleased += fOnPrinceReleased;
		}
		
		tInputTriggerLogic inputTriggerLogic = null;
		if( mInputTrigger != null )
		{
			inputTriggerLogic = mInputTrigger.gameObject.AddComponent< tInputTriggerLogic >();
		}
		fAssembleStateMachine( inputTriggerLogic );
	}
	
	// Update is called once per frame
	void Update()
	{
		if (mGrabController != null && mGrabController.GrabShot != null)
		{
			mGrabController.GrabShot.fSetVelocity( GetComponent<CharacterController>().velocity );
		}

		// Check state machine last
		mStateMachine.fOnUpdate( Time.deltaTime );
	}

	/// <summary>
	/// Always update the transform as 2D BUT keep actual updates 3D driven
	/// since the UI and rest of the game depends on 3D physics queries
	/// </summary>
	void FixedUpdate()
	{
		mStateMachine.fOnFixedUpdate( Time.fixedDeltaTime );
		Vector3 pos = transform.position;
		transform.position = new Vector3(pos.x, pos.y, 0);
	}

	void OnDestroy()
	{
		if( mGrabController != null )
		{
			mGrabController.OnReleased -= fOnPrinceReleased;
			mGrabController = null;
		}
	}

	/// <summary>
	/// Upon bumping into a wall, we change state in our FSM to kick off the animation and
	/// stop further horizontal movement.
	/// </summary>
	/// <param name="hit"></param>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		tLevelCollider levelCollider = hit.gameObject.GetComponent<tLevelCollider>();
		if (levelCollider != null)
		{
			float angle = Mathf.Acos( Vector3.Dot( Vector3.up, hit.normal ) ) * Mathf.Rad2Deg;
			if ( angle > 85f )
			{
				mStateMachine.fSendStateEvent( cLevelCollision );
				nMessenger.tMessenger.fInvoke( cExitRunState );
			}
			else
			{
				mStateMachine.fSendStateEvent( cGroundCollision );
			}
		}
		else
		{
			hit.gameObject.SendMessage( cKingCollisionMessage, this, SendMessageOptions.DontRequireReceiver );
		}
	}
	#endregion

	#region Princess Release Callback
	private void fOnPrinceReleased(object sender, EventArgs args)
	{
		mStateMachine.fSendStateEvent( "OnPrinceReleased" );
	}
	#endregion
		
	private void fAssembleStateMachine(tInputTriggerLogic inputTriggerLogic)
	{
		mStateMachine = new tStateMachine();

		// states
		tIdleState	spawnState		= new tIdleState( mStateMachine, gameObject, mSpawnAnim, inputTriggerLogic );
		mStateMachine.fAddState( spawnState );

		tIdleState	idleState		= new tIdleState( mStateMachine, gameObject, mIdleAnim, inputTriggerLogic );
		mStateMachine.fAddState( idleState );
		
		tRunState	runState		= new tRunState( mStateMachine, gameObject, mRunAnim, inputTriggerLogic, mGrabTrigger, mRunSpeed );
		mStateMachine.fAddState( runState );

		tJumpState jumpState		= new tJumpState( mStateMachine, gameObject, mJumpVelocity );
		mStateMachine.fAddState( jumpState );

		tGravityState breakthroughState = new tGravityState( mStateMachine, gameObject, mBreakthroughAnim );
		mStateMachine.fAddState( breakthroughState );

		tGravityState knockbackState = new tGravityState( mStateMachine, gameObject, mKnockbackAnim );
		mStateMachine.fAddState( knockbackState );

		tFinalState finalState 		= new tFinalState( mStateMachine );
		mStateMachine.fAddState( finalState );

		// transitions
		tTransition spawnToIdle = new tTransition( idleState, "AnimDone" );
		spawnState.fAddTransition( spawnToIdle );

		tTransition spawnToRun = new tTransition( runState, cSwipeLeftRightEventId );
		spawnState.fAddTransition( spawnToRun );

		tTransition idleToRun = new tTransition( runState, cSwipeLeftRightEventId );
		idleState.fAddTransition( idleToRun );

		tTransition runToJump = new tTransition( jumpState, cSwipeUpEventId );
		runState.fAddTransition( runToJump );
		
		tTransition jumpToRun = new tTransition( runState, cGroundCollision );
		jumpState.fAddTransition( jumpToRun );
		
		tTransition impact = new tTransition( knockbackState, cLevelCollision );
		runState.fAddTransition( impact );
		jumpState.fAddTransition( impact );
		
		tTransition wallImpact = new tTransition( breakthroughState, cKingWallCollision );
		runState.fAddTransition( wallImpact );
		jumpState.fAddTransition( wallImpact );

		tTransition animDone = new tTransition( finalState, "AnimDone" );
		knockbackState.fAddTransition( animDone );
		breakthroughState.fAddTransition( animDone );

		tTransition spawnOrIdleOrRun_OnPrincessReleased = new tTransition( knockbackState, "OnPrinceReleased" );
		spawnState.fAddTransition (spawnOrIdleOrRun_OnPrincessReleased);
		idleState.fAddTransition( spawnOrIdleOrRun_OnPrincessReleased );
		runState.fAddTransition( spawnOrIdleOrRun_OnPrincessReleased );
		jumpState.fAddTransition( spawnOrIdleOrRun_OnPrincessReleased );
		mStateMachine.fSetCurrentState( spawnState);
	}

	#region States
	/// <summary>
	/// Waits for a horizontal swipe to start the King running
	/// </summary>
	protected class tIdleState : tAnimatedState
	{
		private tKingLogic			mKingLogic;
		private tInputTriggerLogic	mInputTriggerLogic;
		private tInputTriggerLogic.OnSwipeEventDelegate mSwipeEventDelegate;

		public tIdleState( tStateMachine parentMachine, GameObject parentEntity, AnimationClip animClip, tInputTriggerLogic inputTriggerLogic )
			: base( parentMachine, parentEntity, animClip )
		{
			mKingLogic = parentEntity.GetComponent< tKingLogic >();
			mInputTriggerLogic = inputTriggerLogic;
			mSwipeEventDelegate = fOnSwipeEvent;
		}

		public override void fOnEnter( tState prevState, object args )
		{
			base.fOnEnter( prevState, args );
			if( mInputTriggerLogic != null )
			{
				mInputTriggerLogic.fSetSwipeOriginatedInTriggerDelegate( mSwipeEventDelegate );
				mInputTriggerLogic.fSetSwipeAcrossTriggerDelegate( mSwipeEventDelegate );
			}
		}

		public override void fOnLeave( tState nextState, object args )
		{
			base.fOnLeave( nextState, args );
			if( mInputTriggerLogic != null )
			{
				mInputTriggerLogic.fSetSwipeOriginatedInTriggerDelegate( null );
				mInputTriggerLogic.fSetSwipeAcrossTriggerDelegate( null );
			}
		}

		private void fOnSwipeEvent( SwipeGestureRecognizer recognizer )
		{
			if( recognizer.Direction == FingerGestures.SwipeDirection.Left )
			{
				mKingLogic.fRunLeft();
			}
			else if( recognizer.Direction == FingerGestures.SwipeDirection.Right )
			{
				mKingLogic.fRunRight();
			}
		}
	}

	/// <summary>
	/// Runs along the ground; a tap jumps, a horizontal drag changes direction
	/// </summary>
	protected class tRunState : tAnimatedState
	{
		private const float cSwipeTolerance = 0.5f;
		private const float cMinDragDistanceSq = 2500f;

		private Vector2?			mTouchStartPosition;
		private tKingLogic			mKingLogic;
		private tInputTriggerLogic	mInputTriggerLogic;
		private Collider			mGrabTrigger;
		private float				mTimeStart;
		private CharacterController	mCharacterControllerComponent;
		private Transform			mTransformComponent;
		private float				mRunSpeed = 7f;

		public tRunState( tStateMachine parentMachine, GameObject parentEntity, AnimationClip animClip, tInputTriggerLogic inputTriggerLogic, Collider grabTrigger, float runSpeed )
			: base( parentMachine, parentEntity, animClip )
		{
			mKingLogic = parentEntity.GetComponent< tKingLogic >();
			mInputTriggerLogic = inputTriggerLogic;
			mGrabTrigger = grabTrigger;
			mRunSpeed = runSpeed;
			mCharacterControllerComponent = parentEntity.GetComponent< CharacterController >();
			mTransformComponent = parentEntity.gameObject.GetComponent< Transform >();
		}

		public override void fOnEnter( tState prevState, object args )
		{
			base.fOnEnter( prevState, args );
			if( mInputTriggerLogic != null )
			{
				mInputTriggerLogic.OnTouchHandlers += fOnTouchBeginEvent;
				mInputTriggerLogic.OnTouchReleaseHandlers += fOnTouchReleaseEvent;
			}

			mKingLogic.audio.loop = true;
			mKingLogic.audio.clip = mKingLogic.mRunAudioClip;
			mKingLogic.audio.Play();
			mTimeStart = Time.time;
		}

		public override void fOnLeave( tState nextState, object args )
		{
			if( mInputTriggerLogic != null )
			{
				mInputTriggerLogic.OnTouchHandlers -= fOnTouchBeginEvent;
				mInputTriggerLogic.OnTouchReleaseHandlers -= fOnTouchReleaseEvent;
			}

			mGrabTrigger.enabled = false;
			mKingLogic.audio.Stop();
			mKingLogic.audio.loop = false;
		}

		public override void fOnUpdate( float dt )
		{
			if( mTransformComponent != null && mCharacterControllerComponent != null )
			{
				mCharacterControllerComponent.Move( (mTransformComponent.forward * mRunSpeed + Physics.gravity) * dt );
			}
		}

		private void fOnTouchBeginEvent( object sender, tInputTrigger.tInputTriggerEventArgs args )
		{
			mTouchStartPosition = (Vector2)Input.mousePosition;
		}

		private void fOnTouchReleaseEvent( object sender, tInputTrigger.tInputTriggerEventArgs args )
		{
			if( !mTouchStartPosition.HasValue )
				return;

			Vector2 touchEndPosition = Input.mousePosition;
			Vector2 dragDir = touchEndPosition - mTouchStartPosition.Value;

			// a short touch is a jump
			if( dragDir.sqrMagnitude <= cMinDragDistanceSq )
			{
				mTouchStartPosition = null;
				fSendStateEvent( cSwipeUpEventId );
				return;
			}

			dragDir.Normalize();
			FingerGestures.SwipeDirection direction = FingerGestures.GetSwipeDirection( dragDir, cSwipeTolerance );
			if( direction == FingerGestures.SwipeDirection.Right )
			{
				mTransformComponent.forward = Vector3.right;
			}
			else if( direction == FingerGestures.SwipeDirection.Left )
			{
				mTransformComponent.forward = Vector3.left;
			}

			mTouchStartPosition = null;
		}
	}

	/// <summary>
	/// Jumps up while still moving forward, until gravity brings us back down
	/// </summary>
	protected class tJumpState : tState
	{
		private tKingLogic			mKingLogic;
		private CharacterController	mCharacterControllerComponent;
		private Transform			mTransformComponent;
		private Vector3				mInitialJumpVelocity = Vector3.up * 10f;
		private Vector3				mActiveJumpVelocity = Vector3.zero;
		private float				mRunSpeed = 7f;

		public tJumpState( tStateMachine parentMachine, GameObject parentEntity, float jumpVelocity )
			: base( parentMachine )
		{
			mKingLogic = parentEntity.GetComponent< tKingLogic >();
			mInitialJumpVelocity = Vector3.up * jumpVelocity;
			mCharacterControllerComponent = parentEntity.GetComponent< CharacterController >();
			mTransformComponent = parentEntity.gameObject.GetComponent< Transform >();
		}

		public override void fOnEnter( tState prevState, object args )
		{
			base.fOnEnter( prevState, args );
			mActiveJumpVelocity = mInitialJumpVelocity;
			mKingLogic.audio.PlayOneShot( mKingLogic.mJumpAudioClip );
		}

		public override void fOnUpdate( float dt )
		{
			mActiveJumpVelocity += Physics.gravity * dt;
			if( mTransformComponent != null && mCharacterControllerComponent != null )
			{
				mCharacterControllerComponent.Move( (mTransformComponent.forward * mRunSpeed + mActiveJumpVelocity) * dt );
			}
		}
	}

	/// <summary>
	/// Tells interested parties that the King is done
	/// </summary>
	protected class tFinalState : tState
	{
		public tFinalState( tStateMachine parentMachine )
			: base( parentMachine )
		{
		}

		public override void fOnEnter( tState prevState, object args )
		{
			base.fOnEnter( prevState, args );
			nMessenger.tMessenger.fInvoke( cKingFinalState );
		}
	}

	/// <summary>
	/// Plays an animation while only gravity moves us
	/// </summary>
	protected class tGravityState : tAnimatedState
	{
		private CharacterController	mCharacterControllerComponent;
		private Transform			mTransformComponent;
		private Vector3				mVelocityOnEnter = Vector3.zero;

		public tGravityState( tStateMachine parentMachine, GameObject parentEntity, AnimationClip animClip )
			: base( parentMachine, parentEntity, animClip )
		{
			mCharacterControllerComponent = parentEntity.GetComponent< CharacterController >();
			mTransformComponent = parentEntity.gameObject.GetComponent< Transform >();
		}

		public override void fOnEnter( tState prevState, object args )
		{
			base.fOnEnter( prevState, args );
			mVelocityOnEnter = Vector3.down * mCharacterControllerComponent.velocity.y;
		}

		public override void fOnFixedUpdate( float dt )
		{
			mVelocityOnEnter += Physics.gravity * dt;
			if( mTransformComponent != null && mCharacterControllerComponent != null )
			{
				mCharacterControllerComponent.Move( mVelocityOnEnter * dt );
			}
		}
	}
	#endregion
}
