/*
 * Represents an invite request, which carries no fields beyond the request type tag. AutoAccept is
 * true, fAccept does nothing and fValidate returns true.
 */
using System.Collections.Generic;
using JalraRix.Parsers;

public class tInviteRequest : iRequest
{
    private tFacebookRequest mFacebookRequest;

    public tInviteRequest(tFacebookRequest facebookRequest)
    {
        mFacebookRequest = facebookRequest;
    }

    public static string fSerialize()
    {
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("RequestType", eRequestType.Invite.ToString());
        return MiniJSON.Json.Serialize(dictionary);
    }

    public static tInviteRequest fDeserialize(tFacebookRequest facebookRequest, Dictionary<string, object> requestData)
    {
        object data;
        if (!requestData.TryGetValue("data", out data))
        {
            return null;
        }
        // The callback ignores the parsed object, so the contents of the "data" entry have no
        // effect on the request that is built.
        var inviteRequest = Json.Parse(data.ToString(), jsonObject => 
            new tInviteRequest(facebookRequest));
        return inviteRequest;
    }

    public eRequestType RequestType
    {
        get { return eRequestType.Invite; }
    }

    public bool AutoAccept
    {
        get { return true; }
    }

    public tFacebookRequest FacebookRequest
    {
        get { return mFacebookRequest; }
    }

    public void fAccept()
    {
    }

    public bool fValidate()
    {
        return true;
    }
}
