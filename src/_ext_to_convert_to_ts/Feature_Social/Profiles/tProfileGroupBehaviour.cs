/*
 * Spawns profile-picture prefabs under this object and lays them out by tweening. Collapsed, they
 * form a stack along one offset. Expanded, they alternate between a horizontal row and a vertical
 * column. SetProfile or SetProfiles replaces the pictures and collapses them. Click, from the
 * child picture, expands the group. Update collapses it again once it has been neither hovered nor
 * showing the profile menu for mExpandDuration seconds. mCollapseTimeStart is shared by Hover,
 * Expand and Update as the start of that idle timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class tProfileGroupBehaviour : MonoBehaviour
{
    /// <summary>
    /// Resources path loaded by ProfileCreate for every picture.
    /// </summary>
    private const string cPrefabPathProfilePicture = "Prefabs/ProgressionMap/pm_profilePicture";

    #region EditorVariables

    [SerializeField]
    private Transform   mAnchorPosition;

    [SerializeField]
    private Transform   mOffsetCollapsed;

    [SerializeField]
    private Transform   mOffsetExpandedHorizontal;

    [SerializeField]
    private Transform   mOffsetExpandedVertical;

    /// <summary>
    /// Despite the name, this is how long an expanded group stays idle before Update collapses it.
    /// It is not a tween length.
    /// </summary>
    [SerializeField]
    private float       mExpandDuration = 1.0f;

    /// <summary>
    /// Upper bound on pictures in SetProfiles. Values below 1 are treated as 1.
    /// </summary>
    [SerializeField]
    private int         mMaxProfiles = 7;

    #endregion
    #region Variables

    private List<tProfileBehaviour> mProfileBehaviours = new List<tProfileBehaviour >();
    private bool mHovered;
    private bool mExpanded;
    /// <summary>
    /// Time.time at which the idle countdown last restarted.
    /// </summary>
    private float mCollapseTimeStart;

    #endregion
    #region Properties

    /// <summary>
    /// True when expanded or when exactly one picture exists. A single picture has nothing to
    /// expand, so it opens the menu directly.
    /// </summary>
    public bool CanShowMenu
    {
        get
        {
            return mExpanded || mProfileBehaviours.Count == 1;
        }
    }

    #endregion
    #region MonoBehaviour

    private void Update()
    {
        if (!mExpanded)
        {
            return;
        }
        else if (mHovered || tGame.Instance.MenuFramework.fGetCurrentMenu() == eMenuID.Profile)
        {
            // Hover or an open profile menu keeps pushing the countdown start forward, so the
            // group stays expanded.
            mCollapseTimeStart = Time.time;
            return;
        }

        float elapsedTime = Time.time - mCollapseTimeStart;
        // Example: mExpandDuration 1.0 and a countdown started at t=5.0 means the group collapses
        // on the first frame where Time.time is at least 6.0.
        if (elapsedTime < mExpandDuration)
        {
            return;
        }

        Collapse();
    }

    private void OnDestroy()
    {
        ProfilesDestroy();
    }

    #endregion
    #region Methods

    public void Click()
    {
        if (!mExpanded)
        {
            Expand();
        }
    }

    /// <summary>
    /// Leaving hover restarts the countdown, so collapse happens a full mExpandDuration after the
    /// pointer leaves.
    /// </summary>
    public void Hover(bool hovered)
    {
        mHovered = hovered;

        if (!mHovered)
        {
            mCollapseTimeStart = Time.time;
        }
    }

    /// <summary>
    /// A null profile just clears the group without re-laying it out.
    /// </summary>
    public void SetProfile(tProfile profile)
    {
        ProfilesDestroy();

        if (profile != null)
        {
            GameObject profilePicture = ProfileCreate(transform, profile);
            mProfileBehaviours.Add(profilePicture.GetComponent<tProfileBehaviour>());
            Collapse();
        }
    }

    public void SetProfiles(IEnumerable<tProfile> profiles)
    {
        ProfilesDestroy();

        //load up to a certain profile count
        int profileCount = Math.Min(profiles.Count(), Math.Max(1, mMaxProfiles));
        // Only loaded pictures count toward the cap. Profiles with a score of 0 or less are
        // skipped, so fewer than profileCount may appear. Example: 10 profiles, cap 7, and the
        // first two scoring 0 means profiles 3 to 9 are shown.
        int numLoaded = 0;
        foreach (tProfile profile in profiles)
        {
            if (profile.Player.Progression.Score <= 0)
            {
                continue;
            }

            GameObject profilePicture = ProfileCreate(transform, profile);
            mProfileBehaviours.Add(profilePicture.GetComponent<tProfileBehaviour>());

            if (++numLoaded >= profileCount)
            { break; }
        }

        Collapse();
    }

    #endregion
    #region Internals

    /// <summary>
    /// Picture i goes to anchor + offset × i, so picture 0 sits on the anchor. Example: offset
    /// (0.2,0,0) puts picture 3 at anchor + (0.6,0,0).
    /// </summary>
    private void Collapse()
    {
        Vector3 anchorPosWorld = mAnchorPosition.position;
        Vector3 offsetPosWorld = mOffsetCollapsed.position - anchorPosWorld;

        for (int i = 0; i < mProfileBehaviours.Count; i++)
        {
            tProfileBehaviour profileBehaviour = mProfileBehaviours[i];
            TweenProfile(profileBehaviour, anchorPosWorld + offsetPosWorld * i);
        }

        mExpanded = false;
    }

    private void Expand()
    {
        Vector3 anchorPosWorld = mAnchorPosition.position;
        Vector3 offsetPosWorldHorizontal = mOffsetExpandedHorizontal.position - anchorPosWorld;
        // Uses the vertical marker's local position as the step as it stands, while the horizontal
        // step is a world-space difference from the anchor.
        Vector3 offsetPosWorldVertical = mOffsetExpandedVertical.localPosition;

        //We have to take care how we spawn the friends. We need the same ordering as the Big Version.
        //The way we do the spawning here means the friends all spawn on the right side of the avatar in big version.
        //This is a behaviour we do not want wheter we spawn (like now) 7 or whatever number of friends on the off.
        int profileHorizontalIndex = 1;
        // Odd indices 1, 3 and 5 step horizontally by multiples 1, 2 and 3. Even indices 2, 4 and
        // 6 step vertically by 1, 2 and 3. Index 0 is not moved and stays where Collapse placed
        // it.
        int multiplicatorHorizontal = 1;
        while (profileHorizontalIndex < mProfileBehaviours.Count)
        {
            tProfileBehaviour profileBehaviour = mProfileBehaviours[profileHorizontalIndex];
            TweenProfile(profileBehaviour, anchorPosWorld + offsetPosWorldHorizontal * multiplicatorHorizontal);
            profileHorizontalIndex += 2;
            multiplicatorHorizontal++;
        }

        int profileVerticalIndex = 2;
        int multiplicatorVertical = 1;
        while (profileVerticalIndex < mProfileBehaviours.Count)
        {
            tProfileBehaviour profileBehaviour = mProfileBehaviours[profileVerticalIndex];
            TweenProfile(profileBehaviour, anchorPosWorld + offsetPosWorldVertical * multiplicatorVertical);
            profileVerticalIndex += 2;
            multiplicatorVertical++;
        }
        
        mExpanded = true;
        // Starts the idle countdown so an untouched group collapses after mExpandDuration.
        mCollapseTimeStart = Time.time;
    }

    private GameObject ProfileCreate(Transform parent, tProfile profile)
    {
        GameObject profileResource = (GameObject)Instantiate(Resources.Load(cPrefabPathProfilePicture));
        
        tProfileBehaviour profileBehaviour = profileResource.GetComponent<tProfileBehaviour>();
        if (profileBehaviour != null)
        {
            profileBehaviour.SetProfile(profile);
        }

        // Keeps this object's y and z but forces world x to 0. The picture is parented only
        // afterwards.
        Vector3 position = base.transform.position;
        profileResource.transform.position = new Vector3(0.0f, position.y, position.z);

        profileResource.transform.parent = parent;

        return profileResource;
    }

    /// <summary>
    /// Destroys whole picture objects, not only the components, and then empties the list so no
    /// destroyed entries remain.
    /// </summary>
    private void ProfilesDestroy()
    {
        foreach (tProfileBehaviour profileBehaviour in mProfileBehaviours)
        {
            //Unity 4.1.2 seems to have a problem destroying nested children (TweenPosition script in our case)
            //So destroying the whole game object here destroys all child scripts and game objects as well
            GameObject.Destroy(profileBehaviour.gameObject);
        }
        mProfileBehaviours.Clear();
    }

    private void TweenProfile(tProfileBehaviour profileBehaviour, Vector3 targetPosition)
    {
        Vector3 source = profileBehaviour.transform.localPosition;
        // Targets arrive in world space. They are converted into this object's local space to
        // match the localPosition start point.
        Vector3 target = transform.InverseTransformPoint(targetPosition);

        Tween(source, target, profileBehaviour.GetComponent<TweenPosition>());
    }

    private void Tween(Vector3 source, Vector3 target, TweenPosition tweener)
    {
        tweener.from = source;
        tweener.to = target;
        // Reset before Play restarts the tween from the new from/to values, even if an earlier
        // tween was still running.
        tweener.Reset();
        tweener.Play(true);
    }

    #endregion
}
