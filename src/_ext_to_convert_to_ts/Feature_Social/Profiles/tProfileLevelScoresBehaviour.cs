/*
 * Builds the friend score list for the selected level whenever the profile manager refreshes. It
 * clears the old rows on the pre-refresh event and adds new rows on the refresh event. At most six
 * rows are shown: either the top six, or the top three plus three around the player. An optional
 * invite row follows. The grid is then re-laid out, and the panel's rest position is stored in
 * mTopPosition. The scroll methods spring the draggable panel to a row, measured from that stored
 * top.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Features:
///     - spawns friend lists for scores
///     - scrolls to current player position if available
///     - scrolls to first place
/// 
/// </summary>
public class tProfileLevelScoresBehaviour : MonoBehaviour
{
    private const int cMaxScoreEntries = 10;

    private const int cScoreCountHalf = 3;
    /// <summary>
    /// Total rows shown, and the rank below which the player is already inside the top block.
    /// </summary>
    private const int cScoreCountTotal = cScoreCountHalf * 2;

    private const int cIndexInvalid = -1;

    #region EditorVariables

    [SerializeField]
    private UIDraggablePanel mDragPanel;

    [SerializeField]
    private GameObject mPrefabHighScore;

    [SerializeField]
    private GameObject mPrefabNormalScore;

    [SerializeField]
    private GameObject mPrefabFriendInvite;

    [SerializeField]
    private UIGrid mUiGrid;

    [SerializeField]
    private float mAutoScrollSpeed = 8.0f;

    #endregion
    #region Variables

    /// <summary>
    /// Panel local position at rest. It is the base for all scroll targets and for
    /// FirstPlaceVisible.
    /// </summary>
    private Vector3 mTopPosition = Vector3.zero;

    /// <summary>
    /// Index of the local player in the level's score list, or cIndexInvalid if absent or if the
    /// level is not completed.
    /// </summary>
    private int mPlayerIndex = cIndexInvalid;

    #endregion
    #region Properties

    public bool FirstPlaceVisible
    {
        get
        {
            // True while the panel has moved less than half a cell below its top position.
            return mDragPanel.transform.localPosition.y <= mTopPosition.y + mUiGrid.cellHeight * 0.5f;
        }
    }

    public bool IsPlayerFirstPlace
    {
        get
        {
            return mPlayerIndex == 0;
        }
    }

    public bool IsPlayerInScores
    {
        get
        {
            return mPlayerIndex != cIndexInvalid;
        }
    }

    #endregion
    #region MonoBehaviour

    void Start()
    {
        // Captured before subscribing, so a refresh arriving later overwrites it with the
        // re-laid-out position.
        mTopPosition = mDragPanel.transform.localPosition;

        tGame.Instance.ProfileManager.OnProfilesRefreshed += fOnProfilesRefreshed;
        tGame.Instance.ProfileManager.OnProfilesPreRefreshed += fOnProfilesPreRefreshed;
    }

    void OnDestroy()
    {
        tGame tInstance = tGame.Instance;
        // The game instance may already be gone during teardown, so unsubscribing is skipped then.
        if (tInstance != null)
        {
            tInstance.ProfileManager.OnProfilesRefreshed -= fOnProfilesRefreshed;
            tInstance.ProfileManager.OnProfilesPreRefreshed -= fOnProfilesPreRefreshed;
        }

        // Duplicate just in case.
        fDestroy();
    }

    #endregion
    #region Methods

    public void fScrollToFirstPlace()
    {
        fScrollToIndex(0);
    }

    public void fScrollToPlayerPlace()
    {
        if (mPlayerIndex != cIndexInvalid)
        {
            fScrollToIndex(mPlayerIndex);
        }
    }

    #endregion
    #region Events

    private void fOnProfilesPreRefreshed()
    {
        fDestroy();
    }

    private void fOnProfilesRefreshed()
    {
        tLevelStats.tActId actId;
        tLevelStats.tLevelId levelId;
        fActAndLevelId(out actId, out levelId);

        List<tProfile> profiles = tGame.Instance.ProfileManager.fAllLevelScores(actId, levelId).ToList();
        int levelIndex = actId.fGetLevelIndex(levelId);

        // Computed before any rows are added, because the choice of rows below depends on it.
        mPlayerIndex = fPlayerIndex(profiles, actId, levelId);

        int listIndex = 0;

        // Either the first entries, or the first half plus the player's neighbourhood.
        if (mPlayerIndex == cIndexInvalid || mPlayerIndex < cScoreCountTotal)
        {
            // Example: player at index 3 shows rows 0 to 5. Player at 10 of 20 shows rows 0 to 2,
            // then 9 to 11. Player last, at 19 of 20, starts the neighbourhood at 17 so that three
            // rows still fit.
            listIndex += fScoresAdd(levelIndex, profiles, 0, cScoreCountTotal );
        }
        else
        {
            int neighbourIndex = (mPlayerIndex == (profiles.Count - 1)) ? mPlayerIndex - 2 : mPlayerIndex - 1;
            listIndex += fScoresAdd(levelIndex, profiles, 0, cScoreCountHalf);
            listIndex += fScoresAdd(levelIndex, profiles, neighbourIndex, cScoreCountHalf);
        }

        if (mPrefabFriendInvite != null)
        {
            NGUITools.AddChild(gameObject, mPrefabFriendInvite);
        }

        // The grid must be laid out before the panel reset, and the reset before mTopPosition is
        // read.
        mUiGrid.Reposition();
        mDragPanel.ResetPosition();

        mTopPosition = mDragPanel.transform.localPosition;
    }

    #endregion
    #region Internals

    /// <summary>
    /// Clears the player index as well as the rows, so the scroll and player checks report no
    /// player until the next refresh.
    /// </summary>
    private void fDestroy()
    {
        mPlayerIndex = cIndexInvalid;
        fDestroyBehaviours(GetComponentsInChildren<tScoreLabelBehaviour>());
        fDestroyBehaviours(GetComponentsInChildren<tFriendInviteButton>());
    }
    private void fDestroyBehaviours(MonoBehaviour[] behaviours)
    {
        if (behaviours == null || behaviours.Length == 0)
        {
            return;
        }

        foreach (MonoBehaviour behaviour in behaviours)
        {
            //Unity 4.1.2 seems to have a problem destroying nested children (TweenPosition script in our case)
            behaviour.transform.parent = null;
            // Detached first so the destroyed row stops counting as a child of this grid straight
            // away.
            GameObject.Destroy(behaviour.gameObject);
        }
    }

    /// <summary>
    /// Prefers the level selected on the map scene. Without one, it uses the stats of the scene
    /// currently loaded.
    /// </summary>
    private void fActAndLevelId(out tLevelStats.tActId actId, out tLevelStats.tLevelId levelId)
    {
        tMapScene mapScene = FindObjectOfType(typeof(tMapScene)) as tMapScene;
        if (mapScene != null)
        {
            actId = mapScene.fGetSelectedActID();
            levelId = mapScene.fGetSelectedLevelID();
        }
        else
        {
            actId = tGame.Instance.CurrentSceneStats.ActId;
            levelId = tGame.Instance.CurrentSceneStats.LevelId;
        }
    }

    /// <summary>
    /// The player is searched for only after completing the level, and matched by reference to the
    /// profile manager's player object.
    /// </summary>
    private int fPlayerIndex(List<tProfile> profiles, tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        if (!tGame.Instance.Player.fHasCompletedLevel(actId, levelId))
        {
            return cIndexInvalid;
        }

        tProfile profile = tGame.Instance.ProfileManager.Player;
        for (int i = 0; i < profiles.Count; i++)
        {
            if (profiles[i] == profile)
            {
                return i;
            }
        }

        return cIndexInvalid;
    }

    /// <summary>
    /// Adds rows for indices from profileIndex up to profileIndex+profileCount, clipped to the list
    /// length. It returns the index after the last row added, not a count.
    /// </summary>
    private int fScoresAdd(int levelIndex, List<tProfile> profiles, int profileIndex, int profileCount)
    {
        int index = profileIndex;
        for (int end = Mathf.Min(profiles.Count, profileIndex + profileCount); index < end; index++)
        {
            // Only the overall first place, index 0, gets the high-score prefab.
            GameObject prefab = (index == 0) ? mPrefabHighScore : mPrefabNormalScore;
            GameObject scoreGui = NGUITools.AddChild(gameObject, prefab);

            tScoreLabelBehaviour scoreBehaviour = scoreGui.GetComponent<tScoreLabelBehaviour>();
            // Displayed rank is one-based.
            scoreBehaviour.fSetProfile(index + 1, levelIndex, profiles[index]);
        }

        return index;
    }

    private void fScrollToIndex(int cellIndex)
    {
        Bounds panelBounds = mDragPanel.bounds;

        // Adjust for elements that did not fit in to the last panel.
        float pixelsOverPanel = (cellIndex == 0) ? 0.0f : Mathf.Repeat(panelBounds.size.y, mUiGrid.cellHeight);

        // Example: cellHeight 50, index 3 and a panel height of 330 give Repeat(330,50)=30, so y =
        // top + 150 + 30. Index 0 scrolls to the top exactly.
        Vector3 position = new Vector3( mTopPosition.x, mTopPosition.y + mUiGrid.cellHeight * cellIndex + pixelsOverPanel, mTopPosition.z );
        // Clears drag momentum so it does not fight the spring.
        mDragPanel.currentMomentum = Vector3.zero;
        SpringPanel.Begin(mDragPanel.gameObject, position, mAutoScrollSpeed);
    }

    #endregion
}
