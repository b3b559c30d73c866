// The Facebook request manager: holds received requests and their listeners; sent requests are written to the trace log.
using System;
using System.Collections.Generic;
using Trace;

public class tRequestManager
{
	private readonly List<iRequest> mRequests = new List<iRequest>();
	private readonly List<iRequestNotify> mNotifies = new List<iRequestNotify>();
	private readonly HashSet<string> mBlacklist = new HashSet<string>();
	private string mWallPostTitle;

	public tRequestManager()
	{
		AllowRefresh = true;
	}

	public bool AllowRefresh { get; set; }

	public bool WallPostPending
	{
		get { return mWallPostTitle != null; }
	}

	public void fWallPostSetPending(string title, string description, string imageFile)
	{
		mWallPostTitle = title;
	}

	public void fWallPostClearPending()
	{
		mWallPostTitle = null;
	}

	public void fSendWallPost()
	{
		tTrace.Log(eTrace.Facebook, "fSendWallPost: " + mWallPostTitle);
		fBlacklist(eRequestType.WallPost, "0");
		fWallPostClearPending();
	}

	public void fSendInvite()
	{
		tTrace.Log(eTrace.Facebook, "fSendInvite");
	}

	public bool fBlacklisted(eRequestType requestType, string playerId)
	{
		return mBlacklist.Contains(requestType + ":" + playerId);
	}

	public void fSendGateKeyAsk(tLevelStats.tActId actId, tLevelStats.tGroupId groupId, Func<tProfile, bool> filter)
	{
		tTrace.Log(eTrace.Facebook, "fSendGateKeyAsk: " + actId + " " + groupId);
	}

	public void fSendGateKeyAnswer(tLevelStats.tActId actId, tLevelStats.tGroupId groupId, string[] recipientIds)
	{
		tTrace.Log(eTrace.Facebook, "fSendGateKeyAnswer: " + actId + " " + groupId + " to " + string.Join(",", recipientIds));
		foreach (string recipientId in recipientIds)
		{
			fBlacklist(eRequestType.GateKeyAnswer, recipientId);
		}
	}

	public void fSendMagicAsk(int count)
	{
		tTrace.Log(eTrace.Facebook, "fSendMagicAsk: " + count);
	}

	public void fSendMagicAsk(int count, string[] recipientIds, Action<bool> onSent)
	{
		tTrace.Log(eTrace.Facebook, "fSendMagicAsk: " + count + " to " + string.Join(",", recipientIds));
		foreach (string recipientId in recipientIds)
		{
			fBlacklist(eRequestType.MagicAsk, recipientId);
		}
		onSent(true);
	}

	public void fNotifyAdd(iRequestNotify notify)
	{
		mNotifies.Add(notify);
		notify.fOnRequestsRefreshed(mRequests);
	}

	public void fNotifyRemove(iRequestNotify notify)
	{
		mNotifies.Remove(notify);
	}

	public void fRequestsAccept(List<iRequest> requests, Action<List<iRequest>> onDeleted)
	{
		foreach (iRequest request in requests)
		{
			request.fAccept();
			mRequests.Remove(request);
			foreach (iRequestNotify notify in mNotifies.ToArray())
			{
				notify.fOnRequestRemoved(request.FacebookRequest.RequestId);
			}
		}
		onDeleted(requests);
	}

	public bool fValidate()
	{
		mRequests.RemoveAll(request => !request.fValidate());
		tGame.Instance.Player.fSave();
		return true;
	}

	private void fBlacklist(eRequestType requestType, string playerId)
	{
		mBlacklist.Add(requestType + ":" + playerId);
	}
}
