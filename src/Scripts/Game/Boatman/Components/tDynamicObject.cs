/*
 * Base component that routes position, velocity, force, torque and kinematic state through a
 * Rigidbody instead of the Transform. Subclasses may assign mRigidbody before Start; otherwise
 * Start looks it up on the same GameObject. Start then records the starting position in
 * mPrevRigidbodyPosition. The setters for velocity, force, torque and kinematic state are virtual,
 * so subclasses can intercept them.
 */
using UnityEngine;

/// <summary>
/// A representation of an object that is acted upon by physics (via the rigidbody)
/// </summary>
public class tDynamicObject : MonoBehaviour
{
    protected Rigidbody mRigidbody;
    protected LayerMask mLevelColliderMask;
    protected Vector3 mPrevRigidbodyPosition;

    public Vector3 pPosition
    {
        get
        {
            return fGetPosition();
        }
        set
        {
            fSetPosition(value);
        }
    }

    public Vector3 pVelocity
    {
        get
        {
            return fGetVelocity();
        }
        set
        {
            fSetVelocity(value);
        }
    }

    //Use this for initialization
    protected virtual void Start()
    {
        // Shifts 1 left by the layer index, so the mask selects only that one layer; for example,
        // layer 8 gives 256.
        mLevelColliderMask = 1 << LayerMask.NameToLayer("LevelCollider");

        //if we haven't manually assigned a rigidbody, get it from the component
        if (mRigidbody == null)
        {
            Rigidbody body = gameObject.GetComponent<Rigidbody>();
            if (body != null)
            {
                mRigidbody = body;
            }
        }

        mPrevRigidbodyPosition = mRigidbody.position;
    }

    public Rigidbody fGetRootRigidbody()
    {
        return mRigidbody;
    }

    /// <summary>
    /// Get the xform
    /// </summary>
    public Transform fGetXform()
    {
        return transform;
    }

    public Vector3 fGetPosition()
    {
        return mRigidbody.position;
    }

    /// <summary>
    /// Writes the rigidbody position directly, which moves the body to the new spot instead of
    /// driving it there through the physics simulation.
    /// </summary>
    public void fSetPosition(Vector3 position)
    {
        mRigidbody.position = position;
    }

    public Vector3 fGetVelocity()
    {
        return mRigidbody.velocity;
    }

    public virtual void fSetVelocity(Vector3 velocity)
    {
        mRigidbody.velocity = velocity;
    }

    public virtual void fAddForce(Vector3 force, ForceMode forceMode)
    {
        mRigidbody.AddForce(force, forceMode);
    }

    public virtual void fAddTorque(Vector3 force, ForceMode forceMode)
    {
        mRigidbody.AddTorque(force, forceMode);
    }

    public virtual void fSetKinematic(bool kinematic)
    {
        mRigidbody.isKinematic = kinematic;
    }    
}
