/*
 * Handles a gate-key answer tied to one act and group. It serializes those two ids to JSON,
 * rebuilds them from the request's "data" entry, and on accept records the sender in the player's
 * "key" inventory item. fAccept runs fValidate first, which needs the request's act and group to
 * match the player's current ones and the sender not to be listed yet. If a gate then unlocks, the
 * level map controller's fPathStopped is called.
 */
using System;
using System.Collections.Generic;
using JalraRix.Parsers;

public class tGateKeyAnswerRequest : iRequest
{
    private const string cActIdName = "ActId";
    private const string cGroupIdName = "GroupId";


    private tFacebookRequest mFacebookRequest;
    private tLevelStats.tActId mActId;
    private tLevelStats.tGroupId mGroupId;

    public tGateKeyAnswerRequest(tFacebookRequest facebookRequest, tLevelStats.tActId actId, tLevelStats.tGroupId groupId)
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
        dictionary.Add("RequestType", eRequestType.GateKeyAnswer.ToString());
        dictionary.Add(cActIdName, (int)actId);
        dictionary.Add(cGroupIdName, (int)groupId);

        return MiniJSON.Json.Serialize(dictionary);
    }

    public static tGateKeyAnswerRequest fDeserialize(tFacebookRequest facebookRequest, Dictionary<string, object> requestData)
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

            // Ids at or above a limit are capped, so an act id of 6 or 9 becomes 5 and a group id
            // of 3 becomes 2. Values below the limit, negatives included, pass through unchanged.
            var castActId = (tLevelStats.tActId)(actId >= 6 ? 5 : actId);
            var castGroupId = (tLevelStats.tGroupId)(groupId >= 3 ? 2 : groupId);

            return new tGateKeyAnswerRequest(facebookRequest, castActId, castGroupId);
        });
        return inviteRequest;
    }

    public eRequestType RequestType
    {
        get { return eRequestType.GateKeyAnswer; }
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
        if (!fValidate())
        {
            return;
        }

        //Add the key
        var sender = mFacebookRequest.SenderId;
        var inventory = tGame.Instance.Player.PlayerState.Inventory;
        // The item's instance value is a list of sender ids, each followed by a space. Appending
        // gives one entry per accepted sender, for example "A " and then "A B ".
        var idString = inventory.fGetItemInstanceValue("key");
        idString += sender + " ";
        inventory.fAddItem("key", 1, idString);

        // The unlock is tried after the key is added, so the new key counts toward it.
        if (tGame.Instance.GateManager.fGateTryUnlock())
        {
            tGame.Instance.LevelMapController.fPathStopped();
        }
    }

    public bool fValidate()
    {
        var actId = tGame.Instance.Player.ActId;
        var groupId = tGame.Instance.Player.GroupId;
        if (mActId != actId ||
            mGroupId != groupId)
        {
            return false;
        }

        var sender = mFacebookRequest.SenderId;
        var inventory = tGame.Instance.Player.PlayerState.Inventory;
        var idString = inventory.fGetItemInstanceValue("key");

        //key is already in the inventory, return false
        if (idString.Contains(sender))
        {
            return false;
        }

        return true;
    }
}
