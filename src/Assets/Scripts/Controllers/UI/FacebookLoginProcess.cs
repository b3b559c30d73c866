// Logs the player in to Facebook: asks first in the first-time dialog if told to, then logs in through tFacebook and reports the outcome to its params.
using System;
using System.Collections;
using UnityEngine;

public class FacebookLoginProcess : NetworkProcess<FacebookLoginProcessParams> {
    /// <summary>
    /// Seconds to wait for the login callback before failing with Network.
    /// </summary>
    private static int cFacebookLoginTimeoutInSeconds = 30;
    private const string cLocKeyAskMessage = "Facebook_Login_Ask_Message";

    public FacebookLoginProcess() { }

    protected override IEnumerator InternalCoroutine() {
        if ( !tFacebook.fPlatformSupportsFacebook() ) {
            Parameters.Failure(null, FacebookLoginProcessParams.FailureType.UnsupportedPlatform);
            yield break;
        }

        if ( Application.internetReachability == NetworkReachability.NotReachable ) {
            Parameters.Failure(null, FacebookLoginProcessParams.FailureType.Network);
            yield break;
        }

        tMenuFramework menu = tGame.Instance.MenuFramework;
        tYesNoDialog dialog = null;

        if ( Parameters.AskForLogin ) {
            menu.fShowFacebookFirstTimeDialog();
            dialog = menu.fGetYesNoDialog();
            dialog.fSetDescription(cLocKeyAskMessage, null, null);
            dialog.fSetButtonState(tYesNoDialog.ButtonState.Buttons);

            // Polls once a frame until the dialog has an answer, with no time limit.
            while ( !menu.fFacebookFirstTimeDialogResult().HasValue ) {
                yield return null;
            }

            bool? answer = menu.fFacebookFirstTimeDialogResult();
            Parameters.AskForLoginResult(answer);

            if ( answer != true ) {
                fFinish(menu, dialog, FacebookLoginProcessParams.FailureType.UserDenied);
                yield break;
            }
        }

        // dialog is still null here when the player was not asked.
        Parameters.OnBeginConnection(dialog);

        var loginFinished = false;
        string loginError = null;
        var timeout = DateTime.Now.AddSeconds( cFacebookLoginTimeoutInSeconds );

        // The callback only sets these locals; if it arrives after the timeout, nothing reads
        // them.
        tFacebook.fLogin( ( string error ) => {
            loginError = error;
            loginFinished = true;
        } );

        while ( !loginFinished && timeout > DateTime.Now ) {
            yield return null;
        }

        // Checked in this order: timeout gives Network, any login error gives UserDenied, an empty
        // user id gives NoFacebookId, and otherwise the login succeeds.
        if ( !loginFinished ) {
            fFinish(menu, dialog, FacebookLoginProcessParams.FailureType.Network);
        } else if ( loginError != null ) {
            fFinish(menu, dialog, FacebookLoginProcessParams.FailureType.UserDenied);
        } else if ( string.IsNullOrEmpty(tFacebook.UserId) ) {
            fFinish(menu, dialog, FacebookLoginProcessParams.FailureType.NoFacebookId);
        } else {
            Parameters.Success(dialog, tFacebook.UserId, tFacebook.AccessToken);
            fFinish(menu, dialog, null);
        }
    }

    private void fFinish(tMenuFramework menu, tYesNoDialog dialog, FacebookLoginProcessParams.FailureType? failure) {
        if ( failure.HasValue ) {
            Parameters.Failure(dialog, failure.Value);
        }

        // The dialog is hidden only if it was shown and the params do not ask to keep it, so
        // Success and Failure are reported while it is still open.
        if ( Parameters.AskForLogin && !Parameters.KeepDialogOpen ) {
            menu.fHideFacebookFirstTimeDialog();
        }
    }
}
