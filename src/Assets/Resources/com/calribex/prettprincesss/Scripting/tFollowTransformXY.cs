/*
 * Moves this object after a target transform in x and y through a damped spring, always keeping
 * its own z. FixedUpdate steps the position and rotation springs and keeps the spring within
 * mMaxDistance of the target. It then applies the spring and aims it at the target plus mOffset
 * for the next step. Following can be paused, resumed or detached, and SetIdeal and fSetCurrent
 * drive the springs directly.
 */
using UnityEngine;

public class tFollowTransformXY : tComponent 
{

    // public variables
	public Transform mDefaultXform;
    public float mMaxDistance;
    public Vector3 mOffset;
    public float mSpring;
    public float mDamper;

    // private variables
    private Transform mFollowXform;

    private bool mFollow;

    private tInternalSpring mPositionSpring;
    private tInternalSpring mRotationSpring;

    public Transform pTargetXform
    {
        get { return mFollowXform; }
    }

    protected override void Start()
    {
        base.Start();
        // Initialize the springs.
		
			mPositionSpring = new tInternalSpring(transform.position, transform.position, mSpring, mDamper, false);
			mRotationSpring = new tInternalSpring(transform.localRotation.eulerAngles, transform.localRotation.eulerAngles, mSpring, mDamper, false);


		if(mDefaultXform!= null)
		{
			fTargetXform(mDefaultXform);

			// With a default target the object starts at the target plus offset, at its own z,
			// instead of springing in from where it was placed.
			Vector3 initialPosition = mFollowXform.position + mOffset;
			initialPosition.z = transform.position.z;

			transform.position = initialPosition;
		}else
		{
			mFollow = false;
		}
    }

    private void FixedUpdate()
    {
        if (mFollow)
        {
            // update the springs.
            mPositionSpring.fUpdate();
            mRotationSpring.fUpdate();

            // make sure the point isn't too far away.
            Vector3 difference = mPositionSpring.pCurrent - mFollowXform.position;
            // Clamp example: with mMaxDistance 2, a spring 3 units from the target is pulled back
            // along the same line to 2 units.
            if (difference.magnitude > mMaxDistance)
            {
                mPositionSpring.pCurrent = mFollowXform.position + (difference.normalized * mMaxDistance);
            }

            // set the position of the camera.
            Vector3 position = mPositionSpring.pCurrent;
            position.z = transform.position.z;
            transform.position = position;

            // set the position and rotation goals
            position = mFollowXform.position + mOffset;
            // The ideal keeps the z it already had, so only x and y follow the target.
            position.z = mPositionSpring.pIdeal.z;
            mPositionSpring.pIdeal = position;

            // apply the rotation
            transform.localRotation = Quaternion.Euler(mRotationSpring.pCurrent);
        }
    }

    public void fTargetXform(Transform xformToFollow)
    {
        if (xformToFollow == null) 
        { 
            fLogError("tFollowTransformXY::fTargetTransform( ) - transform parameter was null."); 
        }

        mFollow = true;
        mFollowXform = xformToFollow;
        // Both spring values start at the target position without mOffset, and the next
        // FixedUpdate moves the ideal to include the offset.
        mPositionSpring.pIdeal = mPositionSpring.pCurrent = mFollowXform.position;
    }

    public void fDetachXform()
    {
        if (mFollowXform != null)
        {
            mFollowXform = null;
        }

        mFollow = false;
    }
	
	public void fResumeFollow()
	{
		mFollow = true;
	}
	
	public void fSuspendFollow()
	{
		mFollow = false;
	}

    public void SetIdeal(Vector3 position, Vector3 rotation)
    {
        mPositionSpring.pIdeal = position;
        mRotationSpring.pIdeal = rotation;
    }

    public void fSetCurrent(Vector3 position, Vector3 rotation)
    {
        mPositionSpring.pCurrent = position;
        mRotationSpring.pCurrent = rotation;
    }
}
