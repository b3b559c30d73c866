/*
 * Treats a ragdoll as one physics object by finding its root rigidbody and every child rigidbody,
 * the limbs, once in Awake. It then applies velocity, random nudges, clamping and kinematic or
 * gravity changes across the whole set. It also sums speed, mass and mass-weighted speed over the
 * set. Every other method depends on the lists that Awake fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class tRagdoll : tDynamicObject 
{
    #region Exposed

    public GameObject ragdollRoot;
    public Rigidbody Root { get { return mRoot; } }
    public Vector3 Velocity { get { return pVelocity; } }
	
    #endregion // Exposed

    #region Member Variables

    private Rigidbody mRoot;
    private List<Rigidbody> mRagdollLimbs;
    private List<Transform> mCachedXformList;

    #endregion // Member Variables

    #region Virtual Methods

    protected virtual void Awake( )
    {
        mRagdollLimbs = new List<Rigidbody>();
        mCachedXformList = new List<Transform>();

        // ragdollRoot must carry a Rigidbody. Assigning it to the inherited mRigidbody makes
        // base-class code act on the root.
        mRoot = ragdollRoot.GetComponent<Rigidbody>();
		mRigidbody = mRoot;
		
		mCachedXformList.Add( mRoot.gameObject.transform );

        // GetComponentsInChildren also returns the root's own Rigidbody, so the loop skips it to
        // keep the root out of the limb list.
        Rigidbody[] rigidList = ragdollRoot.GetComponentsInChildren<Rigidbody>( );

        foreach ( Rigidbody r in rigidList )
        {
            if ( r == mRoot )
                continue;

            mRagdollLimbs.Add( r );
            // The transform list holds the root first, then the limbs in the same order as
            // mRagdollLimbs.
            mCachedXformList.Add( r.gameObject.transform );
        }
    }

    #endregion // Virtual Methods

    #region Accessor Methods

    public void fSetRootVelocity( Vector3 velocity )
    {
        // Kinematic bodies are left alone, so fSetVelocity moves only the non-kinematic parts.
        if ( mRoot.isKinematic )
            return;

        mRoot.velocity = velocity;
    }

    public void fSetLimbVelocity( Vector3 velocity )
    {
        foreach ( Rigidbody r in mRagdollLimbs )
        {
            if ( r.isKinematic )
                continue;

            r.velocity = velocity;
        }
    }

    /// <summary>
    /// Affects limbs only, not the root; each limb gets its own random vector of length up to
    /// maxMagnitude.
    /// </summary>
    public void fAddTweakAngles( float maxMagnitude )
    {
        foreach ( Rigidbody r in mRagdollLimbs )
        {
            r.angularVelocity += Random.insideUnitSphere * maxMagnitude;
        }
    }

    public void fAddTweakVectors( float maxMagnitude )
    {
        foreach ( Rigidbody r in mRagdollLimbs )
        {
            r.velocity += Random.insideUnitSphere * maxMagnitude;
        }
    }

    public void fAddUniformVector( Vector3 addVec )
    {
        foreach ( Rigidbody r in mRagdollLimbs )
        {
            r.velocity += addVec;
        }
    }

    public void fClampRagdollVelocity( float maxVelocity )
    {
        // Keeps direction and caps length: (3,4,0), with length 5, clamped to 2.5 becomes
        // (1.5,2,0).
        mRoot.velocity = Vector3.ClampMagnitude( mRoot.velocity, maxVelocity );
        foreach ( Rigidbody r in mRagdollLimbs )
        {
            r.velocity = Vector3.ClampMagnitude( r.velocity, maxVelocity );
        }
    }

    public Vector3 fGetSummedVelocity( )
    {
        Vector3 vec = mRoot.velocity;

        foreach ( Rigidbody r in mRagdollLimbs )
        {
            vec += r.velocity;
        }


        return vec;
    }

    public float fGetTotalSpeed( )
    {
        float speed = mRoot.velocity.magnitude;

        foreach ( Rigidbody r in mRagdollLimbs )
        {
            speed += r.velocity.magnitude;
        }


        return speed;
    }

    public float fGetTotalForce( )
    {
        // Adds |velocity| times mass for each body, a sum of momentum magnitudes. Opposing motions
        // do not cancel.
        float force = mRoot.velocity.magnitude * mRoot.mass;

        foreach ( Rigidbody r in mRagdollLimbs )
        {
            force += r.velocity.magnitude * r.mass;
        }


        return force;
    }

    public float fGetTotalMass( )
    {
        float mass = mRoot.mass;

        foreach ( Rigidbody r in mRagdollLimbs )
        {
            mass += r.mass;
        }

        return mass;
    }

    public List<Transform> fGetRagdollXformList( )
    {
        // Returns the cached list itself, so any change a caller makes alters it here too.
        return mCachedXformList;
    }

    // for possessing statues
    public void fEnablePhysics( bool enable )
    {
        // Also switches gravity, unlike fSetKinematic, which only sets isKinematic.
        mRoot.useGravity = enable;
        mRoot.isKinematic = !enable;

        foreach( Rigidbody limb in mRagdollLimbs )
        {
            limb.useGravity = enable;
            limb.isKinematic = !enable;
        }
    }
	
	public override void fSetKinematic( bool kinematic )
	{
		mRoot.isKinematic = kinematic;
		
		foreach( Rigidbody rb in mRagdollLimbs )
		{
			rb.isKinematic = kinematic;
		}
	}
	
	public override void fSetVelocity( Vector3 velocity )
	{
		fSetRootVelocity( velocity );
		fSetLimbVelocity( velocity );
	}

    #endregion // Accessor Methods
}
