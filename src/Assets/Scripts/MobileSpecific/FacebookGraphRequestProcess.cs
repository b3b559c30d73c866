/*
 * Sends one Facebook Graph GET request, built from the parameters' request type, and waits up to
 * 30 seconds for it. The response callback reports either the error text through OnFailure or the
 * JSON body, parsed to a dictionary, through OnSuccess, and then ends the wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Facebook;
using FacebookEventDictionary = System.Collections.Generic.Dictionary<string, object>;

public class FacebookGraphRequestProcess : NetworkProcess<FacebookGraphRequestProcessParams> {
    public FacebookGraphRequestProcess() { }

    private static int cFacebookQueryTimeoutInSeconds = 30;
    private bool _isProcessing;

    protected override IEnumerator InternalCoroutine() {
        var request = FacebookGraphRequestProcessParams.CreateRequestString(Parameters.RequestType);

        // An empty or null request ends the process at once without calling either callback.
        if ( string.IsNullOrEmpty(request) ) {
            yield break;
        }

        var requestFinished = false;
        var timeout = DateTime.Now.AddSeconds( cFacebookQueryTimeoutInSeconds );

        FB.API(
            request,
            HttpMethod.GET,
            ( FBResult result ) => {
                if ( !string.IsNullOrEmpty( result.Error ) ) {
                    Parameters.OnFailure(result.Error);
                } else {
                    // The as-cast yields null when the JSON is not an object, and OnSuccess then
                    // receives null.
                    var eventsDictionary = Json.Deserialize(result.Text) as FacebookEventDictionary;
                    Parameters.OnSuccess(eventsDictionary);
                }

                requestFinished = true;
            }
        );

        // If 30 seconds pass first, the process ends and is destroyed while neither callback has
        // run yet.
        while ( !requestFinished && timeout > DateTime.Now ) {
            yield return null;
        }
    }
}
