/*
 * Displays the outcome of a Facebook login as a localized title and message. OnEnable subscribes
 * to login success and failure, closes the mini friend selector if it is showing, and shows
 * success or failure text based on the current session state. Later events rewrite the text while
 * the popup stays enabled. Closing the popup signs the game in only when the session is valid.
 */
using UnityEngine;

public class tFacebookConnection : MonoBehaviour
{
    private const string cLocKeyFacebookLoginSuccessMessage = "Facebook_Login_Success_Message";
    private const string cLocKeyFacebookLoginFailedMessage = "Facebook_Login_Failed_Message";
    private const string cLocKeyFacebookLoginSuccessTitle = "Facebook_Login_Success_Title";
    private const string cLocKeyFacebookLoginFailedTitle = "Facebook_Login_Failed_Title";

    [SerializeField] private UILabel mLabelMessage;
    [SerializeField] private UILabel mLabelTitle;
    [SerializeField] private UILabel mLabelTitleDrop;

    private void OnEnable()
    {
        tFacebook.OnLoginSuccessHandlers += fOnLoginSuccess;
        tFacebook.OnLoginFailureHandlers += fOnLoginFailed;

        bool isFriendSelectorShowing = (tGame.Instance.MenuFramework.fMiniFriendSelector() != null);
        if ( isFriendSelectorShowing )
        {
            tGame.Instance.MenuFramework.fShowMiniFriendSelector(false);  // failsafe
        }

        if (tFacebook.fIsSessionValid() == true)
        {
            fOnLoginSuccess();
        }
        else
        {
            // The current state is shown with no error string; the failure text does not depend on
            // that argument.
            fOnLoginFailed(null);
        }
    }

    private void OnDisable()
    {
        tFacebook.OnLoginSuccessHandlers -= fOnLoginSuccess;
        tFacebook.OnLoginFailureHandlers -= fOnLoginFailed;
    }

    private void fClose()
    {
        tGame.Instance.MenuFramework.PopupClose();

        if (tFacebook.fIsSessionValid() == true)
        {
            tGame.Instance.fSignIn();
        }
    }

    private void fOnLoginSuccess()
    {
        fSetText(cLocKeyFacebookLoginSuccessTitle, cLocKeyFacebookLoginSuccessMessage);
    }

    private void fOnLoginFailed(string error)
    {
        fSetText(cLocKeyFacebookLoginFailedTitle, cLocKeyFacebookLoginFailedMessage);
    }

    private void fSetText(string locKeyTitle, string locKeyMessage)
    {
        // The title is localized once and copied to both the title and its drop label, and all
        // three labels get the current language font.
        string title = Localization.Localize(locKeyTitle);

        mLabelTitle.text = title;
        mLabelTitleDrop.text = title;
        mLabelMessage.text = Localization.Localize(locKeyMessage);
        
        mLabelTitle.font = tGameData.Instance.GetCurrentLanguageFont();
        mLabelTitleDrop.font = tGameData.Instance.GetCurrentLanguageFont();
        mLabelMessage.font = tGameData.Instance.GetCurrentLanguageFont();
    }
}
