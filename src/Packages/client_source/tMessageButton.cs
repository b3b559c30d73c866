/*
 * Shows a counter of pending requests on a label and hides the label when the count is zero. It
 * registers with the request manager as a notify target once sign-in happens, either in Start if
 * already signed in or later through the OnSignIn event.
 */
using System.Collections.Generic;
using UnityEngine;

public class tMessageButton : MonoBehaviour, iRequestNotify
{
    [SerializeField]
    private UILabel mLabelCounter;
    private int mCount;
    private bool mRegistered;

    void iRequestNotify.fOnRequestAppLaunch()
    {}

    void iRequestNotify.fOnRequestRemoved(string requestId)
    {
        // Decremented without a floor; the label stays hidden while the count is zero or below.
        mCount--;
        if (mLabelCounter != null)
        {
            mLabelCounter.text = mCount.ToString();
            mLabelCounter.gameObject.SetActive(mCount > 0);
        }
    }

    void iRequestNotify.fOnRequestsRefreshed(IEnumerable<iRequest> requests)
    {
        // Recounted from scratch on each refresh, and null entries are not counted.
        mCount = 0;
        foreach (iRequest request in requests)
        {
            if (request == null)
                continue;

            ++mCount;
        }
        if (mLabelCounter != null)
        {
            mLabelCounter.text = mCount.ToString();
            mLabelCounter.gameObject.SetActive(mCount > 0);
        }
    }

    void Start()
    {
        mLabelCounter.gameObject.SetActive(false);

        tGame.Instance.OnSignIn += fOnSignIn;

        if (tGame.Instance.fSignedIn())
        {
            fOnSignIn();
        }
    }

    void OnDestroy()
    {
        var instance = tGame.Instance;
        if (mRegistered && instance != null)
        {
            instance.RequestManager.fNotifyRemove(this);
            tGame.Instance.OnSignIn -= fOnSignIn;
        }
        mRegistered = false;
    }

    private void fOnSignIn()
    {
        // mRegistered prevents a second registration if sign-in fires again, and tells OnDestroy
        // whether to unregister.
        if (!mRegistered)
        {
            tGame.Instance.RequestManager.fNotifyAdd(this);
            mRegistered = true;
        }
    }
}
