/*
 * Pairs a navigation node with a position on it. tNavigationAgentLogic builds one from its current
 * state and gets another from fProjectPointOntoNavigationMesh, then compares the two nodes and
 * positions to choose which messages to send.
 */
using UnityEngine;

[System.Serializable]
public class tNavigationGraphProjection
{
    //----------------------MEMBER ATTRIBUTES---------------------------------
    [SerializeField]
    private tNavigationNodeLogic mNavigationNodeLogic;

    /// <summary>
    /// This field has no SerializeField attribute, so unlike the node it is not serialized by
    /// Unity.
    /// </summary>
    private Vector3 mNavigationPosition = Vector3.zero;
    //------------------------------------------------------------------------

    //-----------------------CONSTRUCTORS----------------------
    public tNavigationGraphProjection() : this(null, Vector3.zero)
    {
    }

    /// <summary>
    /// The parameterless constructor chains here with a null node and the origin.
    /// </summary>
    public tNavigationGraphProjection(tNavigationNodeLogic nodeLogic, Vector3 position)
    {
        mNavigationNodeLogic = nodeLogic;
        mNavigationPosition = position;
    }
    //---------------------------------------------------------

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
    //---------------------------------------------------------------------------------
}
