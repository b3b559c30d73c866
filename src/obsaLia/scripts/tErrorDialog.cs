/*
 * Shows a localized error message and freezes game time while the dialog is active. fSetErrorCode
 * fills the text and shows either the retry container or the error container. fCheckIfSucceeded
 * checks a server response and shows or hides the dialog through the menu framework. OnEnable and
 * OnDisable save and restore Time.timeScale through a static field.
 */
using UnityEngine;

public class tErrorDialog : MonoBehaviour
{
    [SerializeField] private GameObject mContainerTimeOut;
    [SerializeField] private GameObject mContainerError;
    [SerializeField] private UILabel mErrorText;
    private bool mForceTitleScreen; 

    private static float mTimeScaleInitial = 1f;

    public void fSetErrorCode(string errorCodeKey, bool waitForRetry, bool forceTitleScreen, params string[] args)
    {
        mErrorText.text = string.Format(Localization.Localize(errorCodeKey), args);
        mErrorText.font = tGameData.Instance.GetCurrentLanguageFont();

        mContainerTimeOut.SetActive(waitForRetry);
        mContainerError.SetActive(!waitForRetry);
        mForceTitleScreen = forceTitleScreen;
    }

    /// <summary>
    /// A null response counts as success, so the dialog is hidden and true is returned.
    /// </summary>
    public static bool fCheckIfSucceeded(tGameServer.tResponseArgs args, bool forceTitleScreen)
    {
        if ( args == null || args.Succeeded )
        {
            tGame.Instance.MenuFramework.fHideErrorDialog();
            return true;
        }

        tGame.Instance.MenuFramework.fShowErrorDialog(args.Error, args.TimeOut, forceTitleScreen);
        return false;
    }

    private void OnEnable()
    {
        mTimeScaleInitial = Time.timeScale;
        Time.timeScale = 0f;
    }

    private void OnDisable()
    {
        Time.timeScale = mTimeScaleInitial;
    }

    private void fOnDismiss()
    {
        tGame.Instance.MenuFramework.fHideErrorDialog();

        if (mForceTitleScreen)
        {
            tGame.Instance.fSoftReset();
        }
    }

}
