/*
 * Lists up to mMaxVisibleFriends friends that match a typed query as checkable rows, and sends the
 * checked set to registered listeners. Update polls the input text and rebuilds the list whenever
 * it changes, and a profile refresh also triggers a rebuild. Rows are pooled tFriendCheckbox
 * instances that report checks back through iFriendCheckboxNotify into mProfilesChecked. That set
 * outlives rebuilds, so checks survive new queries. The optional validator decides which rows are
 * locked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class tFriendSelector : MonoBehaviour, iFriendCheckboxNotify
{
    [SerializeField] private UIGrid mGrid;
    [SerializeField] private UIDraggablePanel mDragPanel;
    [SerializeField] private UIInput mInputQuery;
    [SerializeField] private UILabel mLabelTitle;
    [SerializeField] private UILabel mLabelTitleDrop;
    [SerializeField] private int mMaxVisibleFriends = 20;
    [SerializeField] private GameObject mPrefabFriendContainer;
    [SerializeField] private UILabel mSearchLabel;

    private eFriendSearchType mFriendSearchType;
    private string mQuery = string.Empty;
    private string mPrevQuery = string.Empty;
    /// <summary>
    /// Every search reuses this list and returns it directly, so a later search overwrites a list
    /// returned earlier.
    /// </summary>
    private List<tProfile> mSearchResults = new List<tProfile>();
    private List<tFriendCheckbox> mFriendCheckboxes = new List<tFriendCheckbox>();
    /// <summary>
    /// Holds checked profiles across all searches; a profile stays checked even when its row is not
    /// visible.
    /// </summary>
    private HashSet<tProfile> mProfilesChecked = new HashSet<tProfile>();
    private HashSet<iFriendSelectorNotify> mNotify = new HashSet<iFriendSelectorNotify>();
    private Func<tProfile, bool> mValidator;
    private eRequestType mRequestType;

    void iFriendCheckboxNotify.fOnChecked(bool isChecked,tProfile profile)
    {
        if ( isChecked)
        {
            mProfilesChecked.Add(profile);
        }
        else
        {
            mProfilesChecked.Remove(profile);
        }
    }

    public void fNotifyAdd(iFriendSelectorNotify notify)
    {
        mNotify.Add(notify);
    }

    public void fNotifyRemove(iFriendSelectorNotify notify)
    {
        mNotify.Remove(notify);
    }

    public void fSetTitle(string localizedText, eRequestType requestType)
    {
        mLabelTitle.font = tGameData.Instance.GetCurrentLanguageFont();
        mLabelTitleDrop.font = tGameData.Instance.GetCurrentLanguageFont();
        mLabelTitle.text = localizedText;
        mLabelTitleDrop.text = localizedText;
        mRequestType = requestType;
    }

    public void fSetFriendSearchType(eFriendSearchType friendSearchType)
    {
        mFriendSearchType = friendSearchType;
    }

    public void fSetValidator(Func<tProfile, bool> validator)
    {
        mValidator = validator;
    }

    public void fLoginToFacebook()
    {
        tGame.Instance.MenuFramework.fLoginToFacebook();
    }

    private void Start()
    {
        tGame.Instance.ProfileManager.OnProfilesRefreshed += fRebuild;
        mSearchLabel.text = Localization.Localize("InviteFriends_Search_01");
        mSearchLabel.font = tGameData.Instance.CurrentLanguageFont;
    }

    private void OnDestroy()
    {
        if (tGame.Instance != null)
        {
            tGame.Instance.ProfileManager.OnProfilesRefreshed -= fRebuild;
        }

        foreach (tFriendCheckbox friendCheckbox in mFriendCheckboxes)
        {
            friendCheckbox.gameObject.transform.parent = null;
            Destroy(friendCheckbox.gameObject);
        }
    }

    private void Update()
    {
        mQuery = mInputQuery.text;

        // mPrevQuery is updated only after the rebuild, so each change causes one rebuild, and an
        // unchanged query costs only a string comparison.
        if (string.Compare(mQuery, mPrevQuery) != 0)
        {
            fRebuild();
            mPrevQuery = mQuery;
        }
    }

    private void fClose()
    {
        tGame.Instance.MenuFramework.fShowMiniFriendSelector(false);
    }

    private List<tProfile> fProfileSearch(eFriendSearchType friendSearchType)
    {
        mSearchResults.Clear();

        switch (friendSearchType)
        {
            case eFriendSearchType.All:
                tGame.Instance.ProfileManager.fFindAllProfiles(mQuery,mSearchResults);
                break;

            case eFriendSearchType.AppNotInstalled:
                tGame.Instance.ProfileManager.fFindAppNotInstalledProfiles(mQuery,mSearchResults);
                break;

            default:
                // An unknown search type only logs, which leaves the result list empty.
                Debug.Log(string.Format("eFriendSearchType [{0}] not found.", friendSearchType));
                break;
        }

        return mSearchResults;
    }

    private void fRebuild()
    {
        // Without a valid session nothing changes, so existing rows keep their last contents.
        if ( tFacebook.fIsSessionValid() == false )
        {
            return;
        }

        List<tProfile> profiles = fProfileSearch(mFriendSearchType);

        // create if necessary, fill and display if necessary
        int visibles = Math.Min(mMaxVisibleFriends, profiles.Count);
        // Only the shortfall is created. With 20 allowed, 50 matches and 8 pooled rows, visibles
        // is 20 and 12 rows are added; rows are never removed here.
        for (int i = 0, iEnd = Math.Max(0, visibles - mFriendCheckboxes.Count); i < iEnd; ++i)
        {
            GameObject friendContainer = NGUITools.AddChild(mGrid.gameObject,mPrefabFriendContainer);
            tFriendCheckbox friend = friendContainer.GetComponent<tFriendCheckbox>();
            friend.fSetNotify(this);
            mFriendCheckboxes.Add(friend);
        }

        // random check to get a subset chance
        List<int> randomizedIndices = new List<int>(profiles.Count);
        // Indices are shuffled rather than profiles, so the sort below can look names up in
        // profiles.
        for (int i = 0; i < profiles.Count; i++)
        {
            randomizedIndices.Add(i);
        }

        // Partial Fisher-Yates Shuffle - we only need visibles amount of shuffles
        for (int i = 0; i < Math.Min(randomizedIndices.Count - 1, visibles - 1); i++)
        {
            // Generate a random index that is i through the end of the list.
            int randomIndex = UnityEngine.Random.Range(i, randomizedIndices.Count);
            
            // If the index is the same, do nothing this time.
            if (i == randomIndex)
            {
                continue;
            }

            // Otherwise, swap
            int temp = randomizedIndices[i];
            // With 50 indices and visibles 20, the loop runs min(49, 19) = 19 swaps, which fill
            // positions 0 to 18 with random picks.
            randomizedIndices[i] = randomizedIndices[randomIndex]; 
            randomizedIndices[randomIndex] = temp; 
        }

        // Trim indices that are outside the visible indices (chances are they aren't, but just in case)
        int indicesToGet = Mathf.Min(randomizedIndices.Count, visibles);
        // With no matches, the list is already empty and is left as it is.
        if (indicesToGet > 0)
        {
            randomizedIndices = randomizedIndices.GetRange(0, indicesToGet);
        }

        // Nice alphabetical list!
        randomizedIndices.Sort((int a, int b) =>
        {
            // The chosen subset is ordered by FullName, so the random pick is displayed
            // alphabetically.
            return string.Compare(profiles[a].FullName, profiles[b].FullName);
        });

        // update
        int i2;
        // The first visibles pooled rows each get a profile, its saved check state and a lock from
        // the validator; a null validator leaves every row unlocked.
        for (i2 = 0; i2 < visibles; ++i2)
        {
            tFriendCheckbox friendCheckbox = mFriendCheckboxes[i2];
            tProfile profile = profiles[randomizedIndices[i2]];
            friendCheckbox.fSetProfile(profile, mProfilesChecked.Contains(profile));

            bool lockedStatus = false;

            if (mValidator != null)
            {
                lockedStatus = !mValidator(profile);
            }

            friendCheckbox.gameObject.SetActive(true);

            friendCheckbox.fSetStatus(lockedStatus, mRequestType);
        }
        // Continues from visibles and hides any pooled rows left over from larger earlier results.
        for (; i2 < mFriendCheckboxes.Count; ++i2)
        {
            mFriendCheckboxes[i2].gameObject.SetActive(false);
        }

        // Lays out the rows again and resets the drag panel's scroll position after the row set
        // changes.
        mGrid.Reposition();
        mDragPanel.ResetPosition();
    }

    private void fSendToFriends()
    {
        foreach (iFriendSelectorNotify listener in mNotify)
        {
            // Each listener receives the same set object, not a copy.
            listener.fOnSend(mProfilesChecked);
        }

        // The selector closes after notifying, whether or not any profile was checked.
        fClose();
    }
}
