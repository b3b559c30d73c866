/*
 * Controls a rigidbody that stays kinematic and collider-less until fEnablePhysics launches it
 * from a given transform's position with a velocity. While launched, each FixedUpdate casts a
 * short ray along the velocity against mCollidables and raises OnLevelCollision on the first hit.
 * fDisablePhysics freezes the body again and puts mRagdollDummyRoot back to the local pose
 * captured in Start.
 */
using UnityEngine;
using System;
using System.Collections;

public class tPlayerAttackController : tComponent 
{
    public event EventHandler< EventArgs > OnLevelCollision;

    public LayerMask mCollidables;

	public Transform mRagdollDummyRoot;
	Vector3 mDummyPosition;
	Quaternion mDummyRotation;
	
	bool mDetectCollision;
	
	// Use this for initialization
	protected override void Start () {
	
		base.Start();
		
		
		mDetectCollision = false;
		collider.enabled = false;
		
		// The dummy root's starting local pose is stored so fDisablePhysics can restore it.
		mDummyPosition = mRagdollDummyRoot.transform.localPosition;
		mDummyRotation = mRagdollDummyRoot.transform.localRotation;
	}
	    
    protected void FixedUpdate() 
    {
		if (mDetectCollision)
        {
		    RaycastHit hit;
			// The ray runs 0.5 units from the body position in the direction of motion, so a hit
			// is reported shortly before the body reaches the surface.
			if (Physics.Raycast(rigidbody.position, rigidbody.velocity, out hit, 0.5f, mCollidables))
		    {
        		// Cleared before raising the event, so each launch notifies at most once.
        		mDetectCollision = false;
        	    
        	    if (OnLevelCollision != null)
        	    {
					OnLevelCollision( this, new EventArgs() );
				}
        	}
    	}
    }

  	public void fEnablePhysics(Transform childTransform, Vector3 initialVelocity)
	{
		// Only the position is copied from childTransform; the rotation is left as it was.
		transform.position = childTransform.position;
		
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		
		// Apply velocities.
		rigidbody.velocity = initialVelocity;
		
		// Enable colision.
		collider.enabled = true;
		
		mDetectCollision = true;
	}
	
	public void fDisablePhysics()
	{
		// Disable gravity.
		rigidbody.velocity = Vector3.zero;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		
		// Disable collision.
		collider.enabled = false;

		// reset transform.
		mRagdollDummyRoot.transform.localPosition = mDummyPosition;
		mRagdollDummyRoot.transform.localRotation = mDummyRotation;
		
		mDetectCollision = false;
	}
	
	
	System.Collections.IEnumerator fDetectCollision()
	{
		bool collision = false;
		while (!collision)
		{
		    RaycastHit hit;
			if (Physics.Raycast(rigidbody.position, rigidbody.velocity, out hit, 0.5f, mCollidables))
		    {
        		collision = true;
        	    
        	    if (OnLevelCollision != null)
        	    {
					OnLevelCollision( this, new EventArgs() );
				}
        	}

			// Yielding 0 waits one frame between raycasts.
			yield return 0;
		}
	}
}
