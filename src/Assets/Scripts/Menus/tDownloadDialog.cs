/*
 * Shows package download progress and rotating tips while bundles load. fSetBundles either starts
 * the download at once or first refreshes the content manifest, caching the bundle list until the
 * server answers. Update draws progress from the download handle, fades tip text and art in
 * cycles, and hides the dialog when the handle is done or an error dialog is up. A timeout on the
 * manifest refresh or on the handle clears the download queue, hides the dialog and shows a
 * network error.
 */
using System;
using JalraRix.PackageDownloader.Downloaders;
using UnityEngine;

public class tDownloadDialog : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Seconds allowed for the manifest refresh; the clock runs only while mInitiationTime is set.
    /// </summary>
    private const double cTimeOutInterval = 60.0;

    #endregion

    #region Serialized Fields

    [SerializeField]
    private float mFadeTime = 0.1f;

    [SerializeField]
    private float mHoldBlankTime = 0.2f;

    [SerializeField]
    private float mReadTime = 10.0f;

    [SerializeField]
    private UISlider mProgressBar;

    [SerializeField]
    private UILabel mStatsText;

    [SerializeField]
    private UILabel mTipText;

    [SerializeField]
    private UISlicedSprite mArtSprite;


    #endregion

    #region Private Variables
    
    private string mCurrentTipKey = string.Empty;
    private float mCurrentTime;
    private float mTotalInterval;

    private bool mNewPicked;

    /// <summary>
    /// Null until a load starts and again after finish, timeout or error dialog; Update treats null
    /// as nothing to show.
    /// </summary>
    private iDownloadHandle mHandle;

    /// <summary>
    /// Set only while waiting on the manifest refresh; Update measures the timeout from it.
    /// </summary>
    private DateTime? mInitiationTime;
    /// <summary>
    /// Held between fSetBundles and fManifestRefreshResponse, and cleared on either outcome.
    /// </summary>
    private string[] mCachedBundlesToLoad;

    #endregion

    #region Public Functions

    /// <summary>
    /// The progress reset comes after either path starts, so the bar begins at zero even if it kept
    /// a value from an earlier load.
    /// </summary>
    public void fSetBundles(string[] bundlesToDownload, bool refreshManifestBeforeLoading)
    {
        if (refreshManifestBeforeLoading)
        {
            mCachedBundlesToLoad = bundlesToDownload;
            tGame.Instance.GameServer.fRefreshContentManifest(fManifestRefreshResponse);
            //mark start time for timeout tracking
            mInitiationTime = DateTime.UtcNow;
        }
        else
        {
            fStartLoad(bundlesToDownload);
        }

        //reset progress, may already have been set low on last continue or win
        mProgressBar.sliderValue = 0f;
        mStatsText.enabled = false;
    }

    #endregion

    #region Unity API Functions

    void OnEnable()
    {
        //Disable dim so user doesn't get dumped to sleep while loading
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // One tip cycle covers reading, fading out, a blank hold and fading in; with the defaults
        // that is 10 + 0.1 × 2 + 0.2 = 10.4 seconds.
        mTotalInterval = mReadTime + (mFadeTime * 2) + mHoldBlankTime;
        fRandomizeTipAndArt();
    }

    void OnDisable()
    {
        //Enable dim
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void Update()
    {
        //monitor for timeout
        if (mInitiationTime != null)
        {
            DateTime now = DateTime.UtcNow;
            TimeSpan spent = now - mInitiationTime.Value;
            if (spent.TotalSeconds >= cTimeOutInterval) //time out with user feedback
            {
                fShutdownDueToTimeout();
                return;
            }
        }

        if (mHandle == null)
        {
            mProgressBar.sliderValue = 0f;
            mStatsText.enabled = false;
            return;
        }
        else
        {
            float progress = mHandle.Progress;
            int units = mHandle.ArbitronUnits;

            mProgressBar.sliderValue = progress;
            mStatsText.enabled = true;
            // For example, progress 0.25 of 400 units reads "100 / 400".
            mStatsText.text = string.Format("{0} / {1}", (int)(units * progress), units);
        }
        // Tips only cycle while a handle exists, because the null branch above returns early.
        fHandleTipsFading();

        if (mHandle != null)
        {
            if (mHandle.TimedOut)
            {
                fShutdownDueToTimeout();
                return;
            }

            //If the handle is complete or the download dialog should be hidden due to other reasons remove it
            if (mHandle.IsDone || tGame.Instance.MenuFramework.fIsShowingErrorDialog())
            {
                // Clearing both fields stops timeout checks and progress updates before the dialog
                // is hidden.
                mHandle = null;
                mInitiationTime = null;
                tGame.Instance.MenuFramework.fHideDownloadDialog();
            }
        }
    }

    #endregion

    #region Private Functions

    private void fStartLoad(string[] bundlesToDownload)
    {
        mHandle = tGame.Instance.PackageDownloader
            .fLoadPackageListAndDependenciesHandle(bundlesToDownload, true);
    }

    private void fManifestRefreshResponse(
        tGameServer.tRefreshContentManifestResponseArgs serverResponse)
    {
        // The response stops the timeout clock whether or not it succeeded.
        mInitiationTime = null;

        //download bundles if we refres correctly, else go back 
        if (tErrorDialog.fCheckIfSucceeded(serverResponse, false))
        {
            fStartLoad(mCachedBundlesToLoad);
            mCachedBundlesToLoad = null;
        }
        else
        {
            mCachedBundlesToLoad = null;
            tGame.Instance.MenuFramework.fHideDownloadDialog();
        }
    }

    private void fShutdownDueToTimeout()
    {
        mHandle = null;
        mInitiationTime = null;

        tGame.Instance.PackageDownloader.fClearQueue();
        tGame.Instance.MenuFramework.fHideDownloadDialog();

        tGame.Instance.MenuFramework.fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
    }

    private void fHandleTipsFading()
    {
        mCurrentTime += Time.deltaTime;

        // Alpha follows a V shape centred at mReadTime + mFadeTime. With the defaults it stays 1
        // until 9.8 s, drops to 0 by 9.9 s, stays 0 until 10.3 s, and is back to 1 at 10.4 s, when
        // the cycle resets.
        float alphaTime = Mathf.Abs(mCurrentTime - (mReadTime + mFadeTime)) - mHoldBlankTime;
        float alpha = Mathf.Clamp01(alphaTime / mFadeTime);

        mTipText.alpha = alpha;
        mArtSprite.alpha = alpha;

        // The next tip is picked while fully hidden; mNewPicked limits this to one pick per cycle.
        if (alpha <= 0.01f)
        {
            if (!mNewPicked)
            {
                fRandomizeTipAndArt();
            }
            mNewPicked = true;
        }

        // If a frame skipped the blank window, the pick happens here at the reset instead.
        if (mCurrentTime > mTotalInterval)
        {
            if (!mNewPicked)
            {
                fRandomizeTipAndArt();
            }
            mCurrentTime = 0;
            mNewPicked = false;
        }
    }
    
    private void fRandomizeTipAndArt()
    {
        mCurrentTipKey = tGameData.Instance.DownloadTipsData.fGetRandomTip(mCurrentTipKey);
        mTipText.text = Localization.Localize(mCurrentTipKey);
        mArtSprite.spriteName = tGameData.Instance.DownloadTipsData.fGetRandomArt(mArtSprite.spriteName);
    }
    
    #endregion
}
