/*
 * Holds the two profile groups, one for the player and one for friends, which are assigned in the
 * editor and exposed read-only.
 */
using UnityEngine;


public class tProfileGroupUi : MonoBehaviour
{
    #region EditorVariables

    [SerializeField]
    private tProfileGroupBehaviour mGroupPlayer;

    [SerializeField]
    private tProfileGroupBehaviour mGroupFriends;

    #endregion
    #region Properties

    public tProfileGroupBehaviour GroupPlayer
    {
        get { return mGroupPlayer; }
    }

    public tProfileGroupBehaviour GroupFriends
    {
        get { return mGroupFriends; }
    }

    #endregion
}
