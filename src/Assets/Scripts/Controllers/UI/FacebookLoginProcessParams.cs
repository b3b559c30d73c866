/*
 * Parameters for a Facebook login process: callbacks for the asked-login answer, for success with
 * ID and token, for failure with a FailureType and for connection start, plus two behavior flags.
 */
using System;
using UnityEngine;
using FacebookEventDictionary = System.Collections.Generic.Dictionary<string, object>;

public class FacebookLoginProcessParams {
    public enum FailureType {
        Network,
        NoFacebookId,
        ShouldNotConnect,
        UnsupportedPlatform,
        UserDenied
    }

    /// <summary>
    /// Each callback defaults to an empty lambda, so it can be invoked without a null check.
    /// </summary>
    public Action<bool?> AskForLoginResult = ( result ) => { };

    public Action<tYesNoDialog, string, string> Success =
        ( dialog, facebookId, facebookToken ) => { };

    public Action<tYesNoDialog, FailureType> Failure =
        ( dialog, failureType ) => { };

    public Action<tYesNoDialog> OnBeginConnection = ( dialog ) => { };

    public bool AskForLogin { get; set; }

    public bool KeepDialogOpen { get; set; }
}
