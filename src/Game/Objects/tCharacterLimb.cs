/*
 * Ragdoll limb that, in Awake, finds the scene's tRagdoll and the tPrinceLogic above it, and
 * sticks to level geometry while that prince is sticky. On hitting a tLevelCollider slower than
 * the prince's sticky break force, it adds a HingeJoint that breaks at that same force; with no
 * connected body, Unity anchors the joint to the world.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))] 
// Must be the same layer and charactercollisions to eachother

public class tCharacterLimb : MonoBehaviour 
{
    /// <summary>
    /// The first tRagdoll found anywhere in the scene, not one looked up through this limb's
    /// parents.
    /// </summary>
    private tRagdoll mRagdoll;

    private Rigidbody mRigidbody;

    private tPrinceLogic mOwnerPrince;
	
	public tPrinceLogic Prince
	{
		get { return mOwnerPrince; }
	}
	
	public Rigidbody pRigidbody
	{
		get { return( fGetRigidbody() ); }
	}

    public tRagdoll fGetRagdoll( )
    {
        return mRagdoll;
    }

    public Rigidbody fGetRigidbody( )
    {
        return mRigidbody;
    }
	
	public void fSetRootVelocity( Vector3 velocity )
	{
		// Forwards to that scene ragdoll, so it sets the ragdoll's velocity, not just this limb's.
		mRagdoll.fSetVelocity( velocity );
	}

    protected virtual void Awake( )
    {
        mRagdoll = GameObject.FindObjectOfType( typeof( tRagdoll ) ) as tRagdoll;
        if ( mRagdoll == null )
        {
            Debug.LogError( "tCharacterLimb::Awake( ) - Ragdoll was not found in scene!" );
        }

        if ( mRigidbody == null )
        {
            Rigidbody limbRigid = gameObject.GetComponent<Rigidbody>( );
            if ( limbRigid != null )
            {
                mRigidbody = limbRigid;
            }
        }

        // The search starts at this limb's own transform before walking up.
        mOwnerPrince = fFindPrinceParentRecursive( transform );
        if ( mOwnerPrince == null )
            Debug.LogError( "tCharacterLimb::Awake() - No owner prince." );

    }

    private void OnCollisionEnter( Collision boom )
    {
        // is the prince carrying a stick?
        if ( !mOwnerPrince.CurrentlySticky )
            return;

        // is the thing we hit a wall parent?
        tLevelCollider levelCollider = boom.gameObject.GetComponent<tLevelCollider>( );
        if ( levelCollider == null )
            return;

        // The limb's speed is compared directly with StickyBreakForce; limbs at or above it do not
        // stick.
        if ( rigidbody.velocity.magnitude >= mOwnerPrince.StickyBreakForce )
            return;

        HingeJoint j = gameObject.GetComponent<HingeJoint>( );
        // An existing hinge means the limb is already stuck, so at most one is added.
        if ( j != null )
            return;

        j = gameObject.AddComponent<HingeJoint>( );
        // break the joint at the prince's sticky break force
        j.breakForce = mOwnerPrince.StickyBreakForce;
    }

    private tPrinceLogic fFindPrinceParentRecursive( Transform parent )
    {
        // Reaching the root without a tPrinceLogic ends the recursion with null.
        if ( parent == null )
            return null;

        tPrinceLogic princeLogic = parent.GetComponent<tPrinceLogic>( );
        if ( princeLogic != null )
            return princeLogic;

        // no? maybe dad
        return fFindPrinceParentRecursive( parent.transform.parent );

    }
}
