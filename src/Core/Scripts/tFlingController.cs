/*
 * Base for components that take over a flingable object. Start finds the scene's camera
 * controller, and fRegisterFlingable registers the flingable and then runs the subclass's control
 * coroutine on it. That coroutine can use fCameraIsFollowing to learn whether the current camera
 * tracks the object.
 */
using UnityEngine;
using System.Collections;

public abstract class tFlingController : tComponent
{
	protected tAttachable mAttachable = null;
	protected tCameraController mCameraController = null;

	/// <summary>
	/// Start clears any attached target. It searches for a camera controller only if none was set
	/// beforehand, and logs a failed search instead of throwing.
	/// </summary>
	protected override void Start()
	{
		base.Start();
				
		// Clear targets
		mAttachable = null;
		
		// Find the camera controller
		if (mCameraController == null)
		{		
			tCameraController camera = 
				FindObjectOfType(typeof(tCameraController)) as tCameraController;
			if (camera != null)
			{
				mCameraController = camera;
			}
			else
			{
				fLogError("tTouchFlingController::Start( ) - Could not find camera controller in scene!");
			}
		}
	}
	
	public virtual void fRegisterFlingable(tFlingable flingable)
	{
		flingable.fRegister(true);
		StartCoroutine(fControlFlingable(flingable));
	}
	protected abstract IEnumerator fControlFlingable(tFlingable flingable);
	
	/// <summary>
	/// Returns true only when the current camera has a tTargetTransform aimed at this object's
	/// transform. targetXform is still returned when that component exists but aims elsewhere.
	/// </summary>
	protected bool fCameraIsFollowing(tDynamicObject dynamicObject, out tTargetTransform targetXform)
	{
		tCamera camera = mCameraController.pCurrentCamera;
		targetXform = camera.GetComponent<tTargetTransform>();
		if (targetXform != null && targetXform.pTargetXform == dynamicObject.fGetXform())
		{
			return true;
		}
		return false;
	}
}
