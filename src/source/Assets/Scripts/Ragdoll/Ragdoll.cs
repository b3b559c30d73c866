/*
 * Collects the Rigidbody on this object as the root, plus every Rigidbody under ragdollRoot,
 * caching their transforms with the root first. Callers can set the root's velocity, read the
 * cached transforms, or switch all these bodies between physics-driven and kinematic.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class Ragdoll : tComponent
{
    #region Exposed

    public GameObject ragdollRoot;
    public Rigidbody Root { get { return mRoot; } }
    public Vector3 Velocity { get { return mRoot.velocity; } }

    #endregion // Exposed

    #region Member Variables

    private Rigidbody mRoot;
    private List<Rigidbody> mRagdollLimbs;
    private List<Transform> mCachedXformList;

    #endregion // Member Variables

    #region Virtual Methods

    protected override void Awake()
    {
        base.Awake();

        mRagdollLimbs = new List<Rigidbody>();
        mCachedXformList = new List<Transform>();

        mRoot = gameObject.GetComponent<Rigidbody>();
        // The root's transform is always at index 0 of the cached list.
        mCachedXformList.Add( mRoot.gameObject.transform );

        // GetComponentsInChildren includes ragdollRoot itself, so if ragdollRoot is this object
        // the root is listed twice.
        Rigidbody[] rigidList = ragdollRoot.GetComponentsInChildren<Rigidbody>( );

        foreach ( Rigidbody r in rigidList )
        {
            mRagdollLimbs.Add( r );
            mCachedXformList.Add( r.gameObject.transform );
        }
    }

    #endregion // Virtual Methods

    #region Accessor Methods

    public void fSetRootVelocity( Vector3 velocity )
    {
        mRoot.velocity = velocity;
    }

    public List<Transform> fGetRagdollXformList( )
    {
        // Returns the cached list itself, so changes made by callers alter the cache.
        return mCachedXformList;
    }

    // for possessing statues
    public void fEnablePhysics( bool enable )
    {
        // Disabling makes every body kinematic with no gravity, so they hold still until moved by
        // code.
        mRoot.useGravity = enable;
        mRoot.isKinematic = !enable;

        foreach ( Rigidbody limb in mRagdollLimbs )
        {
            limb.useGravity = enable;
            limb.isKinematic = !enable;
        }
    }

    #endregion // Accessor Methods
}
