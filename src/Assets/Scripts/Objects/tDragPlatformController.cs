/*
 * Drags a handle object along one axis with touch and makes the sibling tDragPlatform follow it.
 * Start shifts the handle by mOffset, freezes the other axes, builds a return spring and
 * subscribes to the drag button. Each button event starts fHandleInput, which runs while a touch
 * is held: it moves the required tSpring's ideal toward the touch, clamped to mDragRange around
 * the unshifted position, and copies the spring's velocity onto the handle's rigidbody.
 * FixedUpdate moves the platform onto the handle. After release, Update pulls the handle back with
 * the return spring unless the prince is on, grabbing or touching the platform.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(tSpring))]
[RequireComponent(typeof(Rigidbody))]

/// <summary>
/// Can be attached to any object, but manipulates an sibling tDragPlatform GameObject instead.
/// </summary>
public class tDragPlatformController : tComponent 
{
    #region Exposed Variables

    public tAlignment mAlignment;					// axis that this panel is aligned to
    public float mDragRange;						// how far the platform can be dragged
    public float mInputRange;						// how far the touch must move away from the dragged position to detach itself
    public float mOffset;							// how far offset or away from the initial position the platform should start in
    public tButton mDragButton;						// dragging using this button
    public Transform mZTouchTransform;				// transform used to generate a correct Z depth for input
    public float mClickSpeed;						// how fast (in units) we have to move before we test for play a sound
    public bool mReturnToPosition;					// should the platform return to center when released
    public bool mReverseStartPosition = false;		// if true, initial position will be opposite downward, left, forward
	
    #endregion // Exposed Variables

    #region Member Variables

    /// <summary>
    /// Size of the wire cubes that mark the drag limits in the editor.
    /// </summary>
    private Vector3 cSize = new Vector3( 0.2f, 0.2f, 0.2f );

    /// <summary>
    /// Start overwrites this with the last sibling that has a tDragPlatform, whatever was set in
    /// the inspector.
    /// </summary>
    [SerializeField]
    private GameObject mPlatform;                   // our sibling platform object
    /// <summary>
    /// Position before the mOffset shift; drag clamping is measured from here.
    /// </summary>
    private Vector3 mInitialPosition;
    private tSpring mSpring;						// drag platform controller spring
    private tCameraController mCameraController;
    private tInternalSpring mReturnSpring;
    private bool mBeingDragged;
    /// <summary>
    /// Handle position when the click sound last played; sound repeats only after moving more than
    /// mClickSpeed from it.
    /// </summary>
    private Vector3 mPreviousPosition;
	
	private tPlayerController mPlayerController;
	
	tGrabController[] mGrabControllers;

    #endregion // Member Variables

    #region Virtual Methods

    protected override void Start( )
    {
		base.Start( );
		
		// Without a player controller, Update returns early, so the return-to-position behaviour
		// never runs.
		tPlayerController playerController = GameObject.FindObjectOfType(typeof(tPlayerController)) as tPlayerController;	
		if(playerController != null)
		{
			mPlayerController = playerController;
		}
		
        mBeingDragged = false;
        mSpring = gameObject.GetComponent( typeof( tSpring ) ) as tSpring;
        // Recorded before the offset is applied, so the drag range is centred on the placed
        // position, not the shifted one.
        mInitialPosition = transform.position;

        // find the camera controller
        if ( mCameraController == null )
        {
			tCameraController cameraController = GameObject.FindObjectOfType( typeof( tCameraController ) ) as tCameraController;
			if ( cameraController != null )
            {
                mCameraController = cameraController;
            }
            else
            {
                fLogError( "tDragPanel::Start( ) - Camera controller could not be found in scene!" );
            }
        }

        // Any alignment other than Horizontal is treated as vertical. Example: mOffset 1 at
        // (0,0,0) gives (1,0,0), or (-1,0,0) when reversed.
        if ( mAlignment == tAlignment.Horizontal )
        {
            if( mReverseStartPosition == true )
            {   
                 transform.position = mInitialPosition - new Vector3( mOffset, 0.0f, 0.0f );
            }
            else
            {
                transform.position = mInitialPosition + new Vector3( mOffset, 0.0f, 0.0f );
            }
            // Freezing the other axes keeps velocity-driven motion on the chosen axis, since the
            // drag target itself is not axis-limited.
            rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
        }
        else
        {
            if( mReverseStartPosition == true )
            {
                transform.position = mInitialPosition - new Vector3( 0.0f, mOffset, 0.0f );
            }
            else
            {
                transform.position = mInitialPosition + new Vector3( 0.0f, mOffset, 0.0f );
            }
            rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }

        // Ideal is the shifted start position, so a released handle returns there rather than to
        // mInitialPosition; spring 1 with damper 2 equals 2*sqrt(1), the critically damped value.
        mReturnSpring = new tInternalSpring( transform.position, transform.position, 1.0f, 2.0f, false );
        mPreviousPosition = transform.position;
        

        mDragButton.OnInputTriggered += fOnDrag;

        // finally, the connected platform

        Transform parent = transform.parent;
        // Scans the children of this object's parent, including this object itself; when several
        // have a tDragPlatform, the last one wins.
        foreach ( Transform child in parent.transform )
        {
            if( child.GetComponent<tDragPlatform>() )
			{
                mPlatform = child.gameObject;
				mGrabControllers = mPlatform.GetComponentsInChildren<tGrabController>();
			}
        }
    }

    /// <summary>
    /// Draws the offset start and both drag limits from the current position; the offset is always
    /// shown on the positive side, and with mOffset 0 the direction is zero so both cubes sit on
    /// the handle.
    /// </summary>
    protected void OnDrawGizmos()
    {
        Vector3 offset = Vector3.zero;

        if ( mAlignment == tAlignment.Horizontal )
        {
            offset = new Vector3( mOffset, 0.0f, 0.0f );
        }
        else
        {
            offset = new Vector3( 0.0f, mOffset, 0.0f );
        }

	    	Gizmos.color = Color.green;
	    	Gizmos.DrawWireSphere(gameObject.transform.position + offset, 0.1f);

	    	Gizmos.color = Color.red;
	    	Vector3 dir = ( offset ).normalized;
	    	Gizmos.DrawWireCube( gameObject.transform.position + dir * ( -mDragRange ), cSize );
	    	Gizmos.DrawWireCube( gameObject.transform.position + dir * ( mDragRange ), cSize );
    }

    protected void Update( )
    {
		if( mPlayerController == null )
		{
			return;
		}
		
        // Runs only after release; while dragging, fHandleInput owns the movement.
        if ( !mBeingDragged && mReturnToPosition )
        {
			
			// Any grab by the prince on the platform's grab controllers holds the platform where
			// it is.
			foreach( tGrabController gc in mGrabControllers )
			{
				if( mPlayerController.PrinceLogic.fIsGrabbingThisController( gc ) )
				{
					return;
				}
			}
			if ( mPlatform )
			{
				if( mPlatform.GetComponent<tDragPlatform>().fGetPrince() )
				{
					return;
				}
				
				if( mPlatform.GetComponent<tDragPlatform>().fGetPrinceColliding() )
				{
					return;
				}
	        }
		
            if ( ( transform.position - mPreviousPosition ).magnitude > mClickSpeed )
            {
                audio.Play( );
                mPreviousPosition = transform.position;
            }

            // Steps the return spring with Time.deltaTime and places the handle directly at its
            // result.
            mReturnSpring.fUpdate( );

            transform.position = mReturnSpring.pCurrent;
        }
    }

    protected void FixedUpdate( )
    {
        // move the panel
		if ( mPlatform )
        {
            // mSpring sits on this same object, so this is the handle's position; the platform is
            // moved through its rigidbody so physics sees the motion.
            mPlatform.rigidbody.MovePosition( mSpring.transform.position );
        }
    }

    #endregion // Virtual Methods

    #region Coroutines

    private System.Collections.IEnumerator fHandleInput( )
    {
        mBeingDragged = true;
        // Ideal and current both start at the handle, so the spring starts with no displacement.
        mSpring.pIdeal = mSpring.pCurrent = transform.position;
        mPreviousPosition = transform.position;
        while ( nInput.tInput.fTouchDetected( ) )
        {
            // calculate the touch position in world space
            Vector3 planeDistance = mCameraController.pCurrentCamera.transform.position - mZTouchTransform.position;
            // Projects the touch at the camera's distance from mZTouchTransform, so the world
            // point lies near the plane of that transform.
            Vector3 touchWorldPosition = mCameraController.fWorldPosition( nInput.tInput.pTouch.screenPosition, planeDistance.magnitude );
			
			// The handle moves by taking the spring's velocity each frame, not by setting its
			// position.
			rigidbody.velocity = mSpring.pVelocity;
			
			// A prince on the platform is given the spring velocity along the platform's axis
			// only, so it travels with it.
			if ( mPlatform != null 
				&& mPlatform.GetComponent<tDragPlatform>() != null 
				&& mPlatform.GetComponent<tDragPlatform>().fGetPrince() != null )
			{
				Vector3 newPrinceVelocity = new Vector3( 0.0f, 0.0f, 0.0f );
				
				if ( mAlignment == tAlignment.Horizontal )
        		{
            		newPrinceVelocity = new Vector3( mSpring.pVelocity.x, 0.0f, 0.0f );
        		}
        		else
        		{
            		newPrinceVelocity = new Vector3( 0.0f, mSpring.pVelocity.y, 0.0f );
        		}
			
				mPlatform.GetComponent<tDragPlatform>().fGetPrince( ).transform.GetComponent<tPrinceLogic>( ).PlayerRagdoll.fSetVelocity( newPrinceVelocity );
			}
			
            // break if the panel is moving too far away from the touch
            if ( mSpring.fIdealContainsCurrent( ) )
            {
                // Detaches only once the spring has settled within its snap buffer and the touch
                // is more than mInputRange from mZTouchTransform.
                if ( ( touchWorldPosition - mZTouchTransform.position ).magnitude > mInputRange )
                {
                    break;
                }
            }

            // play a slightly sound if we are moving something decent
            Vector3 delta = transform.position - mPreviousPosition;
            if ( delta.magnitude > mClickSpeed )
            {
                audio.Play( );
                mPreviousPosition = transform.position;
            }

            // move the panel
            Vector3 touchCenterDistance = touchWorldPosition - mInitialPosition;
            // Clamped in a sphere around the initial position. Example: range 2 and touch offset
            // (3,4,0), length 5, becomes (1.2,1.6,0).
            if ( touchCenterDistance.magnitude >= mDragRange )
            {
                touchWorldPosition = mInitialPosition + touchCenterDistance.normalized * mDragRange;
            }
            Vector3 newIdeal = touchWorldPosition;
			// Z is kept at the handle's depth so the spring never pulls off the drag plane.
			newIdeal.z = transform.position.z;
            mSpring.pIdeal = newIdeal;
            // Yields one frame per loop while the touch stays down.
            yield return 0;
        }

        mBeingDragged = false;
        // The return spring takes over from wherever the drag left the handle.
        mReturnSpring.pCurrent = transform.position;
        mPreviousPosition = transform.position;
		// Stops the velocity-driven motion so only the return spring moves the handle.
		rigidbody.velocity = Vector3.zero;
		
		if ( mPlatform != null 
				&& mPlatform.GetComponent<tDragPlatform>() != null 
				&& mPlatform.GetComponent<tDragPlatform>().fGetPrince() != null )
			{
				// The prince riding the platform is stopped along with it.
				mPlatform.GetComponent<tDragPlatform>().fGetPrince( ).transform.GetComponent<tPrinceLogic>( ).PlayerRagdoll.fSetVelocity( Vector3.zero );
			}
    }

    #endregion // Coroutines

    #region EventHandlers

    private void fOnDrag( object sender, System.EventArgs e )
    {
       // Every button trigger starts a new input coroutine.
       StartCoroutine( fHandleInput( ) );
    }

    #endregion // EventHandlers
}
