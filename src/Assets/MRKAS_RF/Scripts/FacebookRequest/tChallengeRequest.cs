/*
 * Represents a challenge request that carries a challenge type and a level id, and converts it to
 * and from JSON. fSerialize builds the outgoing payload with a RequestType tag, and fDeserialize
 * rebuilds the request from the "data" entry of the incoming request dictionary. fAccept does
 * nothing, fValidate returns true and AutoAccept is false.
 */
using System.Collections.Generic;
using JalraRix.Parsers;

public class tChallengeRequest : iRequest
{
    private const string cChallengeName = "Challenge";
    private const string cLevelIdName = "LevelId";
    
    private tFacebookRequest mFacebookRequest;
    private int mChallengeType;
    private int mLevelId;

    public tChallengeRequest(tFacebookRequest facebookRequest, int challengeType, int levelId)
    {
        mFacebookRequest = facebookRequest;
        mChallengeType = challengeType;
        mLevelId = levelId;
    }

    public int ChallengeType
    {
        get { return mChallengeType; }
    }

    public int LevelId
    {
        get { return mLevelId; }
    }

    public static string fSerialize(int challengeType, int levelId)
    {
        var dictionary = new Dictionary<string, object>();
        // The tag is the enum member's name, so for this class it is "Challenge", the same text as
        // the cChallengeName key.
        dictionary.Add("RequestType", eRequestType.Challenge.ToString());
        dictionary.Add(cChallengeName, challengeType);
        dictionary.Add(cLevelIdName, levelId);
        
        return MiniJSON.Json.Serialize(dictionary);
    }

    public static tChallengeRequest fDeserialize(tFacebookRequest facebookRequest, Dictionary<string, object> requestData)
    {
        object data;
        // With no "data" entry the method returns null instead of a request. Otherwise the entry
        // is turned to text with ToString and parsed as JSON.
        if (!requestData.TryGetValue("data", out data))
        {
            return null;
        }
        
        var challengeRequest = Json.Parse(data.ToString(), jsonObject =>
        {
            var challengeType = jsonObject.Int(cChallengeName);
            var levelId = jsonObject.Int(cLevelIdName);
            
            return new tChallengeRequest(facebookRequest, challengeType, levelId);
        });
        return challengeRequest;
    }

    public eRequestType RequestType
    {
        get { return eRequestType.Challenge; }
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
    }

    public bool fValidate()
    {
        return true;
    }
}
