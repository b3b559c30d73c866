/*
 * Handles a request that asks the receiver for a gate key for a given act and group. It serializes
 * and deserializes those two ids the same way as the answer request. Accepting it replies through
 * the request manager with a gate-key answer for the same act and group, addressed only to this
 * request's sender. fValidate returns true and AutoAccept is false.
 */
using System.Collections.Generic;
using JalraRix.Parsers;

public class tGateKeyAskRequest : iRequest
{
    private const string cActIdName = "ActId";
    private const string cGroupIdName = "GroupId";


    private tFacebookRequest mFacebookRequest;
    private tLevelStats.tActId mActId;
    private tLevelStats.tGroupId mGroupId;

    public tGateKeyAskRequest(tFacebookRequest facebookRequest, tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        mFacebookRequest = facebookRequest;
        mActId = actId;
        mGroupId = groupId;
    }

    public tLevelStats.tActId ActId
    {
        get { return mActId; }
    }

    public tLevelStats.tGroupId GroupId
    {
        get { return mGroupId; }
    }

    public static string fSerialize(tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
    {
        var dictionary = new Dictionary<string, object>();
        dictionary.Add("RequestType", eRequestType.GateKeyAsk.ToString());
        dictionary.Add(cActIdName, (int)actId);
        dictionary.Add(cGroupIdName, (int)groupId);

        return MiniJSON.Json.Serialize(dictionary);
    }

    public static tGateKeyAskRequest fDeserialize(tFacebookRequest facebookRequest, Dictionary<string, object> requestData)
    {
        object data;
        if (!requestData.TryGetValue("data", out data))
        {
            return null;
        }

        var inviteRequest = Json.Parse(data.ToString(), jsonObject =>
        {
            var actId = jsonObject.Int(cActIdName);
            var groupId = jsonObject.Int(cGroupIdName);

            // The capping matches the answer side, so fAccept replies with the capped ids; for
            // example, an act id of 7 is sent back as 5.
            var castActId = (tLevelStats.tActId)(actId >= 6 ? 5 : actId);
            var castGroupId = (tLevelStats.tGroupId)(groupId >= 3 ? 2 : groupId);
            
            return new tGateKeyAskRequest(facebookRequest, castActId, castGroupId);
        });
        return inviteRequest;
    }

    public eRequestType RequestType
    {
        get { return eRequestType.GateKeyAsk; }
    }

    public bool AutoAccept
    {
        get { return false; }
    }

    public tFacebookRequest FacebookRequest
    {
        get { return mFacebookRequest; }
    }

    public void fAccept()
    {
        // The reply goes out with a one-element recipient array that holds only the sender id.
        tGame.Instance.RequestManager.fSendGateKeyAnswer(mActId, mGroupId, new string[] { FacebookRequest.SenderId });
    }

    public bool fValidate()
    {
        return true;
    }
}
