/*
 * Wraps a rigidbody node that keeps its own attached flag and reports each change to the
 * tAttachSystem that registered it, through two stored delegates.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class tAttachable : tComponent
{
    private Rigidbody mRigidbody;
    private tAttachSystem.dNodeAttachDelegate OnNodeConnect;
    private tAttachSystem.dNodeAttachDelegate OnNodeDisconnect;
    private bool mAttached;

    public Rigidbody pRigidbody
    {
        get
        {
            return mRigidbody;
        }
    }

    /// <summary>
    /// Setting this property goes through fAttachNode, so the parent is notified rather than only
    /// the field being written.
    /// </summary>
    public bool pAttached
    {
        get
        {
            return mAttached;
        }
        set
        {
            fAttachNode(value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        mAttached = false;
        mRigidbody = gameObject.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Register a delegate to notify the parent that you are attaching or deattaching
    /// </summary>
    public void fRegisterWithAttachSystem(tAttachSystem attachSystem)
    {
        OnNodeConnect = attachSystem.fOnNodeConnect;
        OnNodeDisconnect = attachSystem.fOnNodeDisconnect;
    }

    public void fAttachNode(bool attach)
    {
        // The flag is updated before the parent is notified, so the parent's scan of all its nodes
        // already sees this node's new state.
        mAttached = attach;
        if (attach)
        {
            if (OnNodeConnect != null)
                OnNodeConnect();
        }
        else
        {
            if (OnNodeDisconnect != null)
                OnNodeDisconnect(); //Notify parent that we are detaching
        }
    }

    public void fResetConstraints()
    {
        // Clears all position and rotation constraints on the node's rigidbody.
        mRigidbody.constraints = RigidbodyConstraints.None;
    }
}
