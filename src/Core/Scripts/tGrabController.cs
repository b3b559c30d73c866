/*
 * Lets the prince be dragged while attached to a grab point, and released when the drag ends or
 * the touch moves too far. A drag records the starting touch and the prince's offset from it. Each
 * control step then steers the prince toward the touch while it stays within controlRadius,
 * burning magic if enabled. Every release goes through fAttemptRelease, which can cap the exit
 * velocity and disconnects only above a minimum speed. Connecting disables the collider, plays a
 * shared sound and adds a camera shot; disconnecting removes the shot, restores the collider after
 * a delay and raises OnReleased.
 */
using UnityEngine;
using System.Collections;
using System;

public class tGrabController : MonoBehaviour
{
	public bool		mShowGizmos;
		
	public float	controlRadius;
	public float	grabTime;
	public float 	disabledTime = 0.5f;
	
	public AudioClip 	mGrabSound;

	[SerializeField]
	private tCameraShot	mGrabShot;

	[SerializeField]
	private float		mMinExitSpeed = 3.0f;
	[SerializeField]
	private float		mMaxExitSpeed;

	[SerializeField]
	private Vector3		mAttachOffset = Vector3.zero;
	
	private Vector3		mInitialTouch;
	private Vector3		mInitialTouchOffset;
	private bool		mCapVelocity;
	
	public float		mSoundVolume = 0.5f;

	[SerializeField]
	private Rigidbody	mAttachPrinceTo;

	/// <summary>
	/// These events start with empty delegates, so raising them needs no null check.
	/// </summary>
	public event EventHandler<EventArgs> OnGrabbed = delegate{};
	public event EventHandler<EventArgs> OnReleased = delegate{};
	
	public Vector3 ExitVelocity { get; protected set; }
	public bool CapExitVelocity { get { return mCapVelocity; } protected set { mCapVelocity = value; } }
	public float MaxExitVelocity { get { return mMaxExitSpeed; } }
	public bool UsesMagic { get; protected set; }
	public tCameraShot GrabShot { get { return mGrabShot; } protected set { mGrabShot = value; } }
	public Rigidbody AttachPrinceTo { get { return mAttachPrinceTo; } }

	protected Vector3 InitialTouchOffset { get { return mInitialTouchOffset; } set { mInitialTouchOffset = value; } }
	
	/// <summary>
	/// One audio object is shared by every grab controller and created by the first Awake. A new
	/// grab sound is skipped while that source is still playing.
	/// </summary>
	private static GameObject mGrabAudioObject;
	private static AudioSource mGrabAudioSource;
	
	public virtual void fOnDragBegin(tPrinceLogic princeLogic)
	{
		ExitVelocity = Vector3.zero;
		mInitialTouch = tGame.Instance.CameraLogic.fWorldPosition( nInput.tInput.pTouch.screenPosition );
		mInitialTouchOffset = princeLogic.transform.position - mInitialTouch;
	}
	
	public virtual void fOnDragEnd(tPrinceLogic princeLogic)
	{
		ExitVelocity = princeLogic.fGetPrinceVelocity();
		fAttemptRelease( princeLogic );
	}

	public virtual void fControlGrabState( tPrinceLogic princeLogic, bool dragging )
	{
		if ( dragging == false )
			return;
			
		// The current touch is flattened onto z = 0 and measured against the drag's starting
		// touch. Moving further than controlRadius from that start switches from steering to a
		// release attempt.
		Vector3 currentTouch = Vector3.Exclude( Vector3.forward, tGame.Instance.CameraLogic.fWorldPosition( (Vector3)UICamera.lastTouchPosition ) );
		Vector3 touchDiff = currentTouch - mInitialTouch;
		float diffMagnitude = touchDiff.magnitude;
		
		if ( diffMagnitude < controlRadius )
		{
			Vector3 objectPos = Vector3.Exclude( Vector3.forward, princeLogic.transform.position ) - mInitialTouchOffset;
			// The velocity is the gap from the offset-adjusted prince position to the touch. For
			// example, a touch 2 units to the right of that point passes (2,0,0) to
			// fSetPrinceVelocityByMass.
			Vector3 velocity = ( currentTouch - objectPos );
			princeLogic.fSetPrinceVelocityByMass( velocity );
			
			if ( UsesMagic )
			{
				princeLogic.fBurnMagicFromTime( Time.fixedDeltaTime );
			}
		}
		else
		{
			ExitVelocity = princeLogic.fGetPrinceVelocity();
			fAttemptRelease( princeLogic );
		}
	}

	/// <summary>
	/// The result depends only on this transform: its position plus mAttachOffset rotated into
	/// world space.
	/// </summary>
	public virtual Vector3 fGetAttachPoint( Vector3 objectLocation )
	{
		return transform.position + transform.TransformDirection( mAttachOffset );
	}
	
	public virtual void fOnConnected()
	{
		// Disable Collision
		collider.enabled = false;
		
		// mGrabAudioSource must already exist here, which Awake guarantees by creating it.
		if ( ( mGrabSound != null ) && !mGrabAudioSource.isPlaying )
		{
			mGrabAudioSource.transform.position = transform.position;
			mGrabAudioSource.clip = mGrabSound;
			mGrabAudioSource.volume = mSoundVolume;
			mGrabAudioSource.Play();
		}
		
		OnGrabbed( this, new EventArgs() );
		
		if ( mGrabShot != null )
		{
			tGame.Instance.CameraLogic.fAddShot( mGrabShot );
		}
		else
		{
			Debug.LogWarning( "[" + name + "] has no camera shot." );
		}
	}
	
	public virtual void fOnDisconnected()
	{
		if ( GrabShot != null )
		{
			tGame.Instance.CameraLogic.fRemoveShot( GrabShot );
		}
		
		StartCoroutine( fEnableTrigger( disabledTime ) );
		
		OnReleased( this, new EventArgs() );
	}
	
	protected void fFireReleaseEvent()
	{
		OnReleased( this, new EventArgs() );
	}
	
	/// <summary>
	/// Defaults are to cap the exit velocity and to use magic. The camera shot and the rigidbody
	/// fall back to components on this object when they are not assigned in the inspector.
	/// </summary>
	protected virtual void Awake()
	{
		mCapVelocity = true;
		
		if ( mGrabShot == null )
		{
			mGrabShot = GetComponent<tCameraShot>();
		}
		
		if ( mAttachPrinceTo == null )
		{
			mAttachPrinceTo = GetComponent<Rigidbody>();
		}
		
		UsesMagic = true;

		if ( mGrabAudioObject == null )
		{
			mGrabAudioObject = new GameObject( "Grab Audio Source" );
			mGrabAudioSource = mGrabAudioObject.AddComponent<AudioSource>();			
		}
	}
	
	protected void OnEnable()
	{
		collider.enabled = true;
	}

	protected virtual void OnDrawGizmos()
	{
		if ( !mShowGizmos )
			return;
		
		Gizmos.color = Color.red;		
		Gizmos.DrawWireSphere( fGetAttachPoint( Vector3.zero ), 0.1f );
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere( fGetAttachPoint( Vector3.zero ), controlRadius );
	}
	
	/// <summary>
	/// The cap applies only when mMaxExitSpeed is positive; with a max of 10, a velocity of
	/// magnitude 20 is scaled down to 10. Release then needs a speed strictly above mMinExitSpeed
	/// (3 by default), and a slower release does nothing.
	/// </summary>
	protected virtual void fAttemptRelease( tPrinceLogic princeLogic )
	{
		if ( mCapVelocity )
		{
			if ( mMaxExitSpeed > 0.0f )
			{
				if ( ExitVelocity.magnitude > mMaxExitSpeed )
				{
					ExitVelocity = ExitVelocity.normalized * mMaxExitSpeed;
				}
			}
		}

		if ( ExitVelocity.magnitude > mMinExitSpeed )
		{
			fOnDisconnected();
		
			princeLogic.gameObject.SendMessage( "OnGrabNodeRelease", this );
		}
	}

	/// <summary>
	/// After a disconnect, the collider stays off for disabledTime seconds before it is turned back
	/// on.
	/// </summary>
	protected virtual IEnumerator fEnableTrigger( float time )
	{
		yield return new WaitForSeconds( time );
		
		collider.enabled = true;
	}
}
