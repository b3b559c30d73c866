/*
 * Accepts a URL, body and header collection, but neither the constructor nor fSend stores or uses
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

public class tNetworkRequest {
    public tNetworkRequest(
        string url,
        string body,
        ICollection headerArgs
    ) {
    }

    public void fSend() {
    }
}
