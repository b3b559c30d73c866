using UnityEngine;

public class tNavigationAgentLogic : MonoBehaviour
{
    //--------------------------------PUBLIC MEMBER CONSTANTS-----------------------------------------------------------
    public const string cOnNavigationNodeEnterMessage = "fOnNavigationNodeEnter";
    public const string cOnNavigationNodeLeaveMessage = "fOnNavigationNodeLeave";
    public const string cOnNavigationBoundaryReachedMessage = "fOnNavigationBoundaryReached";
    //------------------------------------------------------------------------------------------------------------------

	//------------------------------------PRIVATE MEMBER CONSTANTS------------------------------
	// Used to determine if we crossed a boundary when navigation position does not update between projections
	private const float cStepDistanceMin = 1e-3f;
	//------------------------------------------------------------------------------------------------
	
    //--------------------------------SERIALIZED MEMBER ATTRIBUTES-------------------------------------------------------
	[SerializeField]
    private tNavigationNodeLogic mNavigationNodeLogic;

    // Do not store the Transform directly in case we want to represent the navigation agent in an x and z on terrain without a GameObject
    private Vector3 mNavigationPosition = Vector3.zero;
    //------------------------------------------------------------------------------------------------------------------

    //----------------------------PROPERTY ATTRIBUTES--------------------------------
    public tNavigationNodeLogic NavigationNodeLogic
    {
        get { return mNavigationNodeLogic; }
        set { mNavigationNodeLogic = value; }
    }
    
    public Vector3 NavigationPosition
    {
        get { return mNavigationPosition; }
        set { mNavigationPosition = value; }
    }
    //----------------------PUBLIC METHODS----------------------
    public void fSetDesiredPosition(Vector3 desiredPos)
    {
        if (mNavigationNodeLogic == null)
        {
            Debug.LogWarning("tNavigationAgentLogic.fSetDesiredPosition - mNavigationNodeLogic is null! Cannot project onto navigation graph. Aborting...");
            return;
        }

        // Determine the projection on the current navigation node
        tNavigationGraphProjection prevProjection = new tNavigationGraphProjection(mNavigationNodeLogic, mNavigationPosition);

        // Determine the projection on the next navigation node
        tNavigationGraphProjection nextProjection = mNavigationNodeLogic.fProjectPointOntoNavigationMesh(desiredPos);

        mNavigationNodeLogic = nextProjection.NavigationNodeLogic;
        mNavigationPosition = nextProjection.NavigationPosition;

		// Generate the appropriate messages. Determine this by checking if the node pointer has changed
		fGenerateMessages(prevProjection, nextProjection);
    }
	
	// Not a general purpose solution!!
	protected virtual void Start()
	{
		mNavigationPosition = GetComponent<Transform>().position;
	}

    //--------------------------DEBUG FUNCTIONALITY------------------------------
    protected virtual void OnDrawGizmos()
    {
        if (enabled == true && mNavigationNodeLogic != null)
        {
            // Render the projected point onto the NavigationMesh just so we can get a sense of how the vector is projecting.
            Vector3 startPosition = GetComponent<Transform>().position;
            Vector3 endPosition = mNavigationNodeLogic.fProjectPointOntoNavigationMesh(startPosition).NavigationPosition;

            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(startPosition, endPosition);
        }
    }
    //---------------------------------------------------------------------------

    //----------------PRIVATE UTILITY METHODS------------------------------
    private void fGenerateMessages(tNavigationGraphProjection prevProjection, tNavigationGraphProjection nextProjection)
    {
        // Determine if we need to report a node change
		if (prevProjection.NavigationNodeLogic != nextProjection.NavigationNodeLogic)
        {
			// Generate these messages in the order in which the validation needs to happen.
			// For instance, we want to invalidate NavigationNodeLogic at fOnLeave prior to it being 
			// assigned at fOnEnter
			SendMessage(tNavigationAgentLogic.cOnNavigationNodeLeaveMessage, prevProjection.NavigationNodeLogic, SendMessageOptions.DontRequireReceiver);
			SendMessage(tNavigationAgentLogic.cOnNavigationNodeEnterMessage, nextProjection.NavigationNodeLogic, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
			// Same node! If the position barely moved, we reached a boundary.
			float sqrDistance = Vector3.SqrMagnitude(nextProjection.NavigationPosition - prevProjection.NavigationPosition);
			if(sqrDistance <= cStepDistanceMin * cStepDistanceMin)
				SendMessage(tNavigationAgentLogic.cOnNavigationBoundaryReachedMessage, nextProjection.NavigationNodeLogic, SendMessageOptions.DontRequireReceiver);
        }
    }
    //---------------------------------------------------------------------
}
