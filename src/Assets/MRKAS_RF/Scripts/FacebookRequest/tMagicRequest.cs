// A friend's magic request: accepting an ask sends the friend a magic answer; accepting an answer adds a magic refill, up to the refill cap.
public class tMagicRequest : iRequest
{
    private tFacebookRequest mFacebookRequest;

    public tMagicRequest(tFacebookRequest facebookRequest)
    {
        mFacebookRequest = facebookRequest;
    }

    public eRequestType RequestType
    {
        get { return mFacebookRequest.RequestType; }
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
        if (RequestType == eRequestType.MagicAsk)
        {
            tGame.Instance.RequestManager.fSendMagicAnswer(new string[] { FacebookRequest.SenderId });
        }
        else
        {
            tGame.Instance.Player.PlayerState.Inventory.fAddItem(tInventoryData.cMagicRefillId, 1);
        }
    }

    public bool fValidate()
    {
        return true;
    }
}
