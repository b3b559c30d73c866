/*
 * Lets a touch drag a rigidbody panel along one axis within mDragRange of its start, optionally
 * springing back on release. A click sounds every mClickSpeed of travel. Start shifts the panel by
 * mOffset along the chosen axis, freezes the other two axes and subscribes fOnDrag to the drag
 * button. fHandleInput runs while a touch lasts, moving a tSpring's ideal point to the clamped
 * touch position and copying the spring's velocity onto the rigidbody. Update drives the return
 * spring only when the panel is not dragged, mReturnToPosition is set and the player is not
 * grabbing this panel's grab controller.
 */
using System;
using System.Collections;
using UnityEngine;
using nInput;

[ RequireComponent( typeof( Rigidbody ) ) ]
[ RequireComponent( typeof( tSpring ) ) ]
public class tDragPanel : tComponent
{
	public tAlignment mAlignment;
	public float mDragRange;
	/// <summary>
	/// Once the spring has reached its ideal point, a touch farther than this from mZTouchTransform
	/// ends the drag.
	/// </summary>
	public float mInputRange;
	public float mOffset = 0.0f;
	public tButton mDragButton;
	
	public Transform mZTouchTransform;
	/// <summary>
	/// Distance the panel must travel between click sounds.
	/// </summary>
	public float mClickSpeed;
	
	public bool mReturnToPosition = false;
	public bool mReverseStartPosition = false;
	
	/// <summary>
	/// Position before the offset is applied; the drag range is measured from here.
	/// </summary>
	private Vector3 mInitialPosition;
	private tSpring mSpring;
	private tCameraController mCameraController;
	private tInternalSpring mReturnSpring;
	private bool mBeingDragged;
	private Vector3 mPreviousPosition;
	private tPlayerController mPlayerController;
	private tGrabController mGrabController;
	Vector3 cSize = new Vector3(.2f,.2f,.2f);
		
	protected override void Start( )
	{
		base.Start( );
	
		tPlayerController foundPlayer = FindObjectOfType(typeof(tPlayerController)) as tPlayerController;
		if(foundPlayer != null)
		{
			mPlayerController = foundPlayer;
		}
		mGrabController = GetComponentInChildren<tGrabController>();
		mBeingDragged = false;
		mSpring = gameObject.GetComponent<tSpring>( );
		
		mInitialPosition = transform.position;
		
		if( mCameraController == null )
		{
			tCameraController cameraController = FindObjectOfType( typeof( tCameraController ) ) as tCameraController;
			
			if( cameraController != null )
			{
				mCameraController = cameraController;
			}
			else
			{
				fLogError( "tDragPanel::Start( ) - Camera controller could not be found in scene!" );
			}
		}
		
		if( mAlignment == tAlignment.Horizontal )
		{
			if( mReverseStartPosition )
			{
				transform.position = mInitialPosition - new Vector3( mOffset, 0.0f, 0.0f );
			}
			else
			{
				transform.position = mInitialPosition + new Vector3( mOffset, 0.0f, 0.0f );
			}
			
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}
		else
		{
			if( mReverseStartPosition )
			{
				transform.position = mInitialPosition - new Vector3( 0.0f, mOffset, 0.0f );
			}
			else
			{
				transform.position = mInitialPosition + new Vector3( 0.0f, mOffset, 0.0f );
			}
			
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}
		
		// Small spring value to smoothly return the dragpanel.
		mReturnSpring = new tInternalSpring( transform.position, transform.position, 1.0f, 2.0f, false );
		mPreviousPosition = transform.position;
		
		mDragButton.OnInputTriggered += new EventHandler<EventArgs>( fOnDrag );
	}
	
	void OnDrawGizmos()
	{
		Vector3 offset = Vector3.zero;
		if(mAlignment == tAlignment.Horizontal)
		{
			offset = new Vector3( mOffset, 0.0f, 0.0f );
		}
		else
		{
			offset = new Vector3 (0.0f, mOffset, 0.0f);
		}
		
	    Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(gameObject.transform.position + offset, 0.1f);
		
		Gizmos.color = Color.red;
		Vector3 direction = offset.normalized;
		// Red cubes mark mDragRange on each side along the offset axis; with mOffset 0 the
		// direction is zero and both cubes sit at the centre.
		Gizmos.DrawWireCube(gameObject.transform.position + (direction*-mDragRange), cSize);
		Gizmos.DrawWireCube(gameObject.transform.position + (direction*mDragRange), cSize);
	}
	
	void Update()
	{
		if(mPlayerController == null)
		{
			return;
		}
	
		if( !mBeingDragged && mReturnToPosition )
		{
			if(mPlayerController.PrinceLogic.fIsGrabbingThisController(mGrabController))
			{
				return;
			}	
		
			// Clicks sound during the spring back too, each after mClickSpeed of travel.
			if((transform.position - mPreviousPosition).magnitude > mClickSpeed)
			{
				audio.Play( );
				mPreviousPosition = transform.position;
			}
			
			mReturnSpring.fUpdate( );
			// Position is set directly from the spring rather than through rigidbody velocity.
			transform.position = mReturnSpring.pCurrent;
		}
	}
	
	private void fOnDrag( object sender, EventArgs e )
	{
		StartCoroutine( fHandleInput( ) );
	}
	
	private IEnumerator fHandleInput( )
	{
		mBeingDragged = true;
		
		// Resetting both spring points to the current position starts the drag from rest without a
		// jump.
		mSpring.pIdeal = mSpring.pCurrent = transform.position;
		
		mPreviousPosition = transform.position;
		
		while( tInput.fTouchDetected( ) )
		{
			// The touch is projected to the camera's distance from mZTouchTransform, keeping it
			// level with that transform.
			Vector3 planeDistance = mCameraController.pCurrentCamera.transform.position - mZTouchTransform.position;
			Vector3 touchWorldPosition = mCameraController.fWorldPosition( tInput.pTouch.screenPosition, planeDistance.magnitude );
			
			rigidbody.velocity = mSpring.pVelocity;
			
			if( mSpring.fIdealContainsCurrent( ) )
			{
				Vector3 touchDelta = touchWorldPosition - mZTouchTransform.position;
				
				if( touchDelta.magnitude > mInputRange )
				{
					break;
				}
			}
			
			Vector3 delta = transform.position - mPreviousPosition;
			
			if(delta.magnitude > mClickSpeed)
			{
				audio.Play( );
				mPreviousPosition = transform.position;
			}
			
			Vector3 touchCenterDistance = touchWorldPosition - mInitialPosition;
			
			// The clamp is radial around the start, e.g. range 2, start (0,0,0) and touch (3,0,0)
			// give (2,0,0); the frozen axes then keep the panel on its axis.
			if( touchCenterDistance.magnitude >= mDragRange )
			{
				touchWorldPosition = mInitialPosition + touchCenterDistance.normalized * mDragRange;
			}
			
			Vector3 newPosition = touchWorldPosition;
			// Keeps the panel's own depth rather than the projected one.
			newPosition.z = transform.position.z;
			
			mSpring.pIdeal = newPosition;
			
			yield return 0;
		}
		
		mBeingDragged = false;
		// The return spring restarts from the release point, so the panel springs back from there
		// rather than jumping.
		mReturnSpring.pCurrent = transform.position;
		mPreviousPosition = transform.position;
		rigidbody.velocity = Vector3.zero;
	}
}
