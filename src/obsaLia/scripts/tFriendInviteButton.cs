/*
 * Each frame, shows the share container while a wall post is pending, and sends that post once a
 * Facebook session is valid and no delay is running.
 */
using UnityEngine;
using System.Collections;

public class tFriendInviteButton : MonoBehaviour
{
    [SerializeField] private GameObject mShareContainer;

    private bool mWaiting;
    private void Start()
    {
        if (tFacebook.fIsSessionValid())
        {
            StartCoroutine(fCoroutineDelay(3f));
        }
        else
        {
            // When there is no session at start, mWaiting is never cleared, so this instance never
            // sends the post.
            mWaiting = true;
        }
    }

    private void Update()
    {
        if (mShareContainer == null)
        {
            return;
        }

        tRequestManager requestManager = tGame.Instance.RequestManager;
        bool pending = requestManager.WallPostPending;

        if (pending && tFacebook.fIsSessionValid() && !mWaiting && !requestManager.fBlacklisted(eRequestType.WallPost, "0"))
        {
            requestManager.fSendWallPost();
        }

        mShareContainer.SetActive(pending);
    }

    private IEnumerator fCoroutineDelay(float delaySeconds)
    {
        mWaiting = true;
        yield return new WaitForSeconds(delaySeconds);
        mWaiting = false;
    }

}
