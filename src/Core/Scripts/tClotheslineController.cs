/*
 * Turns a drag on a rope into a slingshot launch for the prince. While the drag is held, a touch
 * spring pulls the rope joint toward the touch point, limited to controlRadius around the rest
 * position. When the drag ends, a position spring pulls the joint back toward rest and carries the
 * ragdoll along. Once the joint has travelled the release distance or reached rest, the prince is
 * launched at the peak spring speed. mReleasing and mControlling select the phase inside
 * fControlGrabState, and while neither is set, FixedUpdate keeps the body following the joint.
 */
using UnityEngine;

public class tClotheslineController : tGrabController
{
	public Rigidbody	mRopeJoint;
	public float		mRopeSpringForce;
	public float		mRopeDamperForce;
	public float 		touchSpringForce = 400f;
	public float		mSpringMultiplier;
	[SerializeField]
	private tAimArrow 	mAimVisualization;
	[SerializeField]
	private float 		mAimArrowScalar = 2f;
	public AudioClip 	mPullSound;
	public AudioClip 	mReleaseSound;

	private bool			mReleasing;
	private bool			mControlling;
	private float			mReleaseDistance;
	private Vector3			mInitialReleasePosition;
	private float			mMaxReleaseVelocity;
	private AudioSource 	mAudioSource;
	
	private tInternalSpring	mPositionSpring;
	private tInternalSpring mTouchSpring;

	protected override void Awake()
	{
		base.Awake();
		
		CapExitVelocity = false;
		mReleasing = false;
		mControlling = false;
		
		UsesMagic = false;
		
		// The constructor's force values are replaced by the inspector values on the next call.
		// pIdeal is set only here, so the Awake position stays the rest anchor for every later
		// step.
		mPositionSpring = new tInternalSpring( 900.0f, 60.0f );
		mPositionSpring.pIdeal = mPositionSpring.pCurrent = transform.position;
		mPositionSpring.fSetForce( mRopeSpringForce, mRopeDamperForce );

		mTouchSpring = new tInternalSpring();
		mTouchSpring.fSetCriticallyDampedForce( touchSpringForce );

		mAudioSource = GetComponent<AudioSource>();
	}

	/// <summary>
	/// Only runs outside a drag. The spring's current value is synced to the joint before stepping,
	/// so its velocity follows where the joint really is.
	/// </summary>
	protected void FixedUpdate()
	{
		if ( !mControlling )
		{
			mRopeJoint.velocity = mPositionSpring.pVelocity;
			this.rigidbody.MovePosition( mRopeJoint.position );
			mPositionSpring.pCurrent = mRopeJoint.position;
			mPositionSpring.fUpdate( Time.fixedDeltaTime );
		}
	}
	
	public override void fOnConnected()
	{
		base.fOnConnected();
		mReleasing = false;
	}
	
	public override void fOnDragBegin(tPrinceLogic princeLogic)
	{
		base.fOnDragBegin(princeLogic);
		mReleasing = false;
		mControlling = true;
		
		// Reset so the launch speed reflects only this release.
		mMaxReleaseVelocity = 0.0f;
		
		tCameraController cameraController = tGame.Instance.CameraLogic;
		Vector3 initialTouchPosition = cameraController.fWorldPosition( nInput.tInput.pTouch.screenPosition );
		InitialTouchOffset = transform.position - initialTouchPosition;
		
		Vector3 attachPoint = fGetAttachPoint( princeLogic.transform.position );
		mRopeJoint.transform.position = attachPoint;
		
		// Both springs start at the attach point, so the joint does not jump at the start of the
		// drag.
		Vector3 pos = attachPoint;
		mTouchSpring.pCurrent = pos;
		mPositionSpring.pCurrent = pos;

		if ( mAimVisualization != null )
			mAimVisualization.Show( true );
	}
	
	public override void fOnDragEnd(tPrinceLogic princeLogic)
	{		
		mReleasing = true;	
		mInitialReleasePosition = mRopeJoint.transform.position;
		mPositionSpring.pCurrent = mRopeJoint.transform.position;
		// Straight-line distance back to rest. A release 3 units away ends after the joint moves 3
		// units back, which is when it reaches or passes rest.
		mReleaseDistance = ( mPositionSpring.pIdeal - mInitialReleasePosition ).magnitude;
		
		if ( mReleaseSound != null )
		{
			mAudioSource.Stop();
			AudioSource.PlayClipAtPoint( mReleaseSound, transform.position );
		}
	}
	
	public override void fControlGrabState( tPrinceLogic princeLogic, bool dragging )
	{
		if ( mReleasing )
		{
			mRopeJoint.MovePosition( mPositionSpring.pCurrent );
			this.rigidbody.MovePosition( mRopeJoint.position );
			
			float currentDistance = ( mRopeJoint.position - mInitialReleasePosition ).magnitude;
			
			// The spring slows as it nears rest, so the launch uses the peak speed rather than the
			// final speed.
			if ( mPositionSpring.pVelocity.magnitude > mMaxReleaseVelocity )
			{				
				mMaxReleaseVelocity = mPositionSpring.pVelocity.magnitude;
			}
			
			// Ends the release phase, either when the joint has crossed back past rest or when the
			// spring reports that it has settled.
			if ( ( currentDistance >= mReleaseDistance ) || 
				  mPositionSpring.fIdealContainsCurrent() )
			{				
				mReleasing = false;
				mControlling = false;
				
				mRopeJoint.velocity = Vector3.zero;
				
				fAttemptRelease( princeLogic );
		
				if ( mAimVisualization != null )
					mAimVisualization.Show( false );
			}
			else
			{
				// Until launch, the ragdoll moves with the spring.
				princeLogic.PlayerRagdoll.fSetVelocity( mPositionSpring.pVelocity );
			}
			
			mPositionSpring.fUpdate( Time.fixedDeltaTime );
		}
		else if( mControlling )
		{
			tCameraController cameraController = tGame.Instance.CameraLogic;			
			Vector3 touchPosition = cameraController.fWorldPosition( nInput.tInput.pTouch.screenPosition );
			
			mRopeJoint.velocity = mTouchSpring.pVelocity;
			this.rigidbody.position = mRopeJoint.position;
			
			Vector3 diff = ( touchPosition - mPositionSpring.pIdeal );
			Vector3 clampedDiff = diff;

			// With controlRadius 2 and a touch 5 units right of rest, the target becomes 2 units
			// right of rest.
			if( diff.magnitude > controlRadius )
			{
				clampedDiff = ( diff.normalized * controlRadius );
				mTouchSpring.pIdeal = mPositionSpring.pIdeal + clampedDiff;
			}
			else
			{
				mTouchSpring.pIdeal = touchPosition;
			}
			
			if ( mAimVisualization != null )
			{
				// Display Vector
				Vector3 localSpaceStartPoint = mAimVisualization.transform.InverseTransformPoint( mPositionSpring.pIdeal );
				// The arrow points opposite the pull, scaled by mAimArrowScalar. A pull of 2 units
				// right with scalar 2 ends the arrow 4 units left of rest.
				Vector3 localSpaceEndPoint = mAimVisualization.transform.InverseTransformPoint( mPositionSpring.pIdeal + (clampedDiff * -mAimArrowScalar) );
				
				mAimVisualization.SetPoints( localSpaceStartPoint, localSpaceEndPoint );
			}
			
			// The pull sound starts only after the drag goes past 1 unit, and it is not restarted
			// while it is still playing.
			if ( ( diff.magnitude > 1.0f ) && ( mPullSound != null ) && !mAudioSource.isPlaying )
			{
				mAudioSource.Play();
			}
			
			mTouchSpring.fUpdate( Time.fixedDeltaTime );
			// Resynced after the step, so the next frame's velocity comes from the joint's actual
			// position.
			mTouchSpring.pCurrent = mRopeJoint.position;
		}
	}
	
	public override void fOnDisconnected ()
	{
		base.fOnDisconnected ();
		mControlling = false;
	}

	protected override void fAttemptRelease( tPrinceLogic princeLogic )
	{
		// Direction comes from the spring's velocity and size from the peak speed. A peak of 10
		// with multiplier 1.5 gives 15.
		ExitVelocity = mPositionSpring.pVelocity.normalized * mMaxReleaseVelocity * mSpringMultiplier;
		
		base.fAttemptRelease( princeLogic );
	}
}
