using UnityEngine;
using System.Collections;

[RequireComponent(typeof(tSpring))]
public class tTouchFlingController : tFlingController
{
	public float mControlRadius = 1.5f;
	public float mMaxVelocity = 4.0f;
	private tSpring	mPositionSpring;
	
	protected override void Start()
	{
		base.Start();
		
		mPositionSpring = gameObject.GetComponent<tSpring>();
	}
	
	protected override IEnumerator fControlFlingable(tFlingable flingable)
	{
		Vector3 initialTouchPosition =
			mCameraController.fWorldPosition(nInput.tInput.pTouch.screenPosition, -mCameraController.pCurrentCamera.pPosition.z);

		tDynamicObject dynamicObject = flingable.mDynamicObject;
		transform.position = dynamicObject.fGetPosition();
		Vector3 objectOffset = initialTouchPosition - dynamicObject.fGetPosition();

		// Suspend follow (e.g., cameras that are 'connected' to some object)
		tTargetTransform followXform = null;
		if (fCameraIsFollowing(dynamicObject, out followXform)) { followXform.fSuspendFollow(); }
		
		while (nInput.tInput.fTouchDetected())
		{
			// break out of the update loop once the object is outside of the control radius
			float distanceFromCenter = (dynamicObject.fGetPosition()-transform.position).magnitude;
			if (distanceFromCenter > mControlRadius)
			{
				break;
			}

			// convert touch into a world offset, then throw that into some spring
			mPositionSpring.pIdeal = 
				mCameraController.fWorldPosition(nInput.tInput.pTouch.screenPosition, -mCameraController.pCurrentCamera.pPosition.z, Vector3.forward);
			Vector3 idealConstrainedToPlane = mPositionSpring.pIdeal;
			idealConstrainedToPlane.z = 0.0f;
			mPositionSpring.pIdeal = idealConstrainedToPlane;
			
			// notice that the velocity really might not have that much meaning here, and the spring force and damper control most of
			// the behavior; but we need the velocity output
			dynamicObject.fGetRootRigidbody().velocity = mPositionSpring.pVelocity;
			mPositionSpring.pCurrent = dynamicObject.fGetPosition()+objectOffset;

			yield return 0;
		}
		// Re-enable follow
		if (followXform != null) { followXform.fResumeFollow(); }

		Vector3 velocity = mPositionSpring.pVelocity;
		if (velocity.magnitude > mMaxVelocity)
		{
			velocity = velocity.normalized*mMaxVelocity;
		}

		dynamicObject.fSetVelocity(velocity);
		flingable.fRegister(false);

		// Use our message bus; this can be adapted for whatever functionality is desired
		nMessenger.tMessenger<tDynamicObject>.fInvoke("object_fling", dynamicObject);
	}
}
