/*
 * Tracks whether a grab controller is attached to a set of attachable nodes, and raises an event
 * when an attachment is confirmed. In Start, each node in mAttachNodes is given callbacks into
 * this system, so a node that changes its attached flag calls back fOnNodeConnect or
 * fOnNodeDisconnect. Entering the attach zone stores the controller, fAttachGrabController picks
 * the node nearest the controller's attach point, and fOnAttachment fires OnAttachment with that
 * controller. mAttached and mAttachedController are shared between these paths, so leaving the
 * zone clears the controller that the parameterless fOnAttachment later relies on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Passes the grab controller involved in an attachment to OnAttachment subscribers. The controller
/// is fixed when the object is built and can only be read.
/// </summary>
public class tAttachEventArgs : System.EventArgs
{
    private tGrabController mGrabController;
    public tAttachEventArgs(tGrabController grabController)
    {
        mGrabController = grabController;
    }

    public tGrabController pGrabController
    {
        get
        {
            return mGrabController;
        }
    }
}

public class tAttachSystem : tComponent
{

    public delegate void dNodeAttachDelegate();
    /// <summary>
    /// Assigned from outside this class. Start and every node search index this array directly, so
    /// it must be non-null; an empty array simply yields no nodes.
    /// </summary>
    public tAttachable[] mAttachNodes;

    ///States
    private tAttachable mAttachedNode;
    private bool mAttached;
    private bool mInAttachZone;
    public event System.EventHandler<tAttachEventArgs> OnAttachment;

    private tSpring mSpring;
    private tGrabController mAttachedController;


    public bool pAttached
    {
        get
        {
            return fIsAttached();
        }
    }

    public tSpring pSpring
    {
        get
        {
            return mSpring;
        }
    }

    public tGrabController pAttachedController
    {
        get
        {
            return mAttachedController;
        }
    }

    public tAttachable pAttachedNode
    {
        get
        {
            return mAttachedNode;
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        mAttached = false;
        mInAttachZone = false;
        mAttachedController = null;
        mAttachedNode = null;

        mSpring = gameObject.GetComponent<tSpring>();

        // Nodes are registered in Start, so a node whose attached state changes before this point
        // calls nothing here.
        for (int i = 0; i < mAttachNodes.Length; i++)
        {
            mAttachNodes[i].fRegisterWithAttachSystem(this);
        }
    }

    /// <summary>
    /// Returns true if this attach system is attached to something
    /// </summary>
    public bool fIsAttached()
    {
        return mAttached;
    }

    /// <summary>
    /// Scans the nodes linearly by rigidbody distance. Strict less-than keeps the earliest node on
    /// a tie, and an empty array returns null. For example, distances 3, 2, 2 select index 1.
    /// </summary>
    public tAttachable fGetClosestNode(Vector3 point)
    {
        tAttachable closestNode = null;
        float minDistance = float.MaxValue;
        for (int i = 0; i < mAttachNodes.Length; i++)
        {
            float distance = (mAttachNodes[i].pRigidbody.position - point).magnitude;
            if (distance < minDistance)
            {
                closestNode = mAttachNodes[i];
                minDistance = distance;
            }
        }
        return closestNode;
    }

    /// <summary>
    /// Attempt to attach to a flingController
    /// </summary>
    public tAttachable fAttachGrabController(tGrabController grabController, Vector3 rootPosition)
    {
        // The attached flag and the controller are recorded before the node search and whatever
        // its result.
        mAttached = true;
        mAttachedController = grabController;

        tAttachable closestNode = fGetClosestNode(grabController.fGetAttachPoint(rootPosition));
        if (closestNode != null)
        {
            mAttachedNode = closestNode;
            return closestNode;
        }
        return null;
    }

    public void fDetachGrabController()
    {
    }

    /// <summary>
    ///  Check if we are in range to attach to a flingController
    /// </summary>
    public bool fIsInAttachZone()
    {
        return mInAttachZone;
    }

    public void fOnAttachment()
    {
        if (mAttachedController != null)
        {
            // Does nothing once fOnExitAttachZone has cleared the controller.
            fOnAttachment(mAttachedController);
        }
    }

    public void fOnAttachment(tGrabController grabController)
    {
        mAttached = true;
        if(OnAttachment!=null)
        {
            OnAttachment(this, new tAttachEventArgs(grabController));
        }
    }

    public void fOnEnterAttachZone(tGrabController flingController)
    {
        mInAttachZone = true;
        mAttachedController = flingController;
    }

    public void fOnExitAttachZone()
    {
        mInAttachZone = false;
        mAttachedController = null;
    }

    /// <summary>
    /// When a node attaches, it notifies us.
    /// </summary>
    public void fOnNodeConnect()
    {

    }

    /// <summary>
    /// When a node dettaches, it notifies us
    /// </summary>
    public void fOnNodeDisconnect()
    {
        //If we aren't attached anywhere else, then dont consider us attached anywhere anymore
        bool nodeAttached = false;
        // A detaching node clears its own flag before calling this method, so the scan sees only
        // the remaining nodes. The system stays attached if any one of them is still attached.
        for (int i = 0; i < mAttachNodes.Length; i++)
        {
            if (mAttachNodes[i].pAttached)
            {
                nodeAttached = true;
                break;
            }
        }
        mAttached = nodeAttached;
    }


    private IEnumerator fAttachClosestNode(Vector3 attachPoint, FixedJoint fixedJoint)
    {
        yield return 0;
    }
}
