// The Facebook request manager: sends wall posts and app requests (through the friend selector), refreshes the received ones and tells its listeners.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Implements iFriendSelectorNotify so that the friend selector opened by fShowSelector reports the
/// picked profiles back through fOnSend. The three mSelector fields hold the pending request
/// between those two calls.
/// </summary>
public class tRequestManager : iFriendSelectorNotify
{
	/// <summary>
	/// Pause after each refresh. While a refresh is not possible, the routine checks again every
	/// frame instead.
	/// </summary>
	private const float cRefreshSeconds = 60.0f;

	private readonly List<iRequest> mRequests = new List<iRequest>();
	private readonly List<iRequestNotify> mNotifies = new List<iRequestNotify>();
	/// <summary>
	/// Holds entries of the form "&lt;request type&gt;:&lt;player id&gt;", for example
	/// "MagicAsk:123". An entry is added for each recipient of a successful app request, and
	/// "WallPost:0" is added for a wall post. Nothing here ever removes an entry, so a blocked
	/// friend stays blocked for this manager's lifetime.
	/// </summary>
	private readonly HashSet<string> mBlacklist = new HashSet<string>();
	private string mWallPostTitle;
	private string mWallPostDescription;
	private string mWallPostImage;
	private eRequestType mSelectorRequestType;
	/// <summary>
	/// Invoked only in fOnSend, so the request data is built when the player confirms the picked
	/// friends, not when the selector opens.
	/// </summary>
	private Func<string> mSelectorData;
	private Action<bool, string[]> mSelectorOnSent;

	/// <summary>
	/// Subscribes to logout and starts the refresh coroutine on the game object, so tGame.Instance
	/// must already exist when the manager is constructed.
	/// </summary>
	public tRequestManager()
	{
		AllowRefresh = true;
		tFacebook.OnLogoutHandlers += fOnLogout;
		tGame.Instance.StartCoroutine(fRefreshRoutine());
	}

	public bool AllowRefresh { get; set; }

	public bool WallPostPending
	{
		// Only the title marks a post as pending. Clearing it leaves the description and image in
		// place until the next fWallPostSetPending.
		get { return mWallPostTitle != null; }
	}

	public void fWallPostSetPending(string title, string description, string imageFile)
	{
		mWallPostTitle = title;
		mWallPostDescription = description;
		mWallPostImage = imageFile;
	}

	public void fWallPostClearPending()
	{
		mWallPostTitle = null;
	}

	public void fSendWallPost()
	{
		// The blacklist entry is added before the feed dialog returns, whatever its result. The
		// callback clears the pending post on success and on failure alike.
		fBlacklist(eRequestType.WallPost, "0");
		FB.Feed(linkName: mWallPostTitle, linkDescription: mWallPostDescription, picture: mWallPostImage, callback: result => fWallPostClearPending());
	}

	public void fSendInvite()
	{
		// Invites list only friends who don't have the app. There is no validator and no sent
		// callback.
		fShowSelector(eRequestType.Invite, eFriendSearchType.AppNotInstalled, null, tInviteRequest.fSerialize, null);
	}

	public bool fBlacklisted(eRequestType requestType, string playerId)
	{
		return mBlacklist.Contains(requestType + ":" + playerId);
	}

	public void fSendGateKeyAsk(tLevelStats.tActId actId, tLevelStats.tGroupId groupId, Func<tProfile, bool> filter)
	{
		fShowSelector(eRequestType.GateKeyAsk, eFriendSearchType.All, filter, () => tGateKeyAskRequest.fSerialize(actId, groupId), null);
	}

	public void fSendGateKeyAnswer(tLevelStats.tActId actId, tLevelStats.tGroupId groupId, string[] recipientIds)
	{
		fAppRequest(eRequestType.GateKeyAnswer, recipientIds, tGateKeyAnswerRequest.fSerialize(actId, groupId), null);
	}

	public void fSendMagicAsk(int count)
	{
		// Friends already asked for magic since this manager was created are filtered out of the
		// selector by the blacklist.
		fShowSelector(eRequestType.MagicAsk, eFriendSearchType.All, profile => !fBlacklisted(eRequestType.MagicAsk, profile.Player.Id), fMagicAskSerialize, null);
	}

	public void fSendMagicAsk(int count, string[] recipientIds, Action<bool> onSent)
	{
		// Skips the selector and sends straight to the given ids. The wrapper passes only the
		// success flag to onSent and calls it without a null check, so onSent must not be null.
		fAppRequest(eRequestType.MagicAsk, recipientIds, fMagicAskSerialize(), (success, ids) => onSent(success));
	}

	public void fSendMagicAnswer(string[] recipientIds)
	{
		fAppRequest(eRequestType.MagicAnswer, recipientIds, MiniJSON.Json.Serialize(new Dictionary<string, object> { { "RequestType", eRequestType.MagicAnswer.ToString() } }), null);
	}

	public void fNotifyAdd(iRequestNotify notify)
	{
		mNotifies.Add(notify);
		// A new listener receives the current list right away instead of waiting for the next
		// refresh.
		notify.fOnRequestsRefreshed(mRequests);
	}

	public void fNotifyRemove(iRequestNotify notify)
	{
		mNotifies.Remove(notify);
	}

	/// <summary>
	/// Each request is taken off the list and accepted before its Facebook delete is started.
	/// onDeleted runs once, when the last delete callback brings the counter to zero. For example,
	/// three requests start waiting at 3, and the third callback reaches 0. The failed flag is
	/// ignored.
	/// </summary>
	public void fRequestsAccept(List<iRequest> requests, Action<List<iRequest>> onDeleted)
	{
		int waiting = requests.Count;
		foreach (iRequest request in requests)
		{
			mRequests.Remove(request);
			request.fAccept();
			fRemove(request, (failed, requestId) =>
			{
				if (--waiting == 0)
				{
					onDeleted(requests);
				}
			});
		}

		// An empty list starts no deletes, so no callback would ever reach zero; onDeleted is
		// called directly instead.
		if (requests.Count == 0)
		{
			onDeleted(requests);
		}
	}

	public void fValidate()
	{
		// The failing requests are copied with ToList first, because fRemove removes from
		// mRequests while the loop runs. The player is saved afterwards even when nothing was
		// removed.
		foreach (iRequest request in mRequests.Where(request => !request.fValidate()).ToList())
		{
			fRemove(request, null);
		}
		tGame.Instance.Player.fSave();
	}

	void iFriendSelectorNotify.fOnSend(IEnumerable<tProfile> profiles)
	{
		List<tProfile> recipients = profiles.ToList();
		// An empty pick sends nothing and leaves the pending selector state as it is.
		if (recipients.Count == 0)
		{
			return;
		}
		// The type, data and callback are captured now, so a later fShowSelector cannot change
		// what this send uses.
		eRequestType requestType = mSelectorRequestType;
		string data = mSelectorData();
		Action<bool, string[]> onSent = mSelectorOnSent;
		// The app request is not sent here. The mini request dialog receives this action along
		// with the recipients' names.
		Action send = () => fAppRequest(requestType, recipients.Select(profile => profile.Player.Id).ToArray(), data, onSent);

		tMenuFramework menu = tGame.Instance.MenuFramework;
		menu.fShowMiniFacebookRequest(true);
		menu.fMiniFacebookRequest().fSetRecipients(send, requestType, recipients.Select(profile => profile.FullName).ToList());
	}

	/// <summary>
	/// Stores the pending request for fOnSend, then opens the selector with its title, search type
	/// and validator, and registers this manager as the selector's listener.
	/// </summary>
	private void fShowSelector(eRequestType requestType, eFriendSearchType searchType, Func<tProfile, bool> validator, Func<string> data, Action<bool, string[]> onSent)
	{
		mSelectorRequestType = requestType;
		mSelectorData = data;
		mSelectorOnSent = onSent;

		tMenuFramework menu = tGame.Instance.MenuFramework;
		menu.fShowMiniFriendSelector(true);
		tFriendSelector selector = menu.fMiniFriendSelector();
		selector.fSetTitle(tRequestHelper.fLocalizeTitle(requestType), requestType);
		selector.fSetFriendSearchType(searchType);
		selector.fSetValidator(validator);
		selector.fNotifyAdd(this);
	}

	private void fAppRequest(eRequestType requestType, string[] recipientIds, string data, Action<bool, string[]> onSent)
	{
		FB.AppRequest(tRequestHelper.fLocalizeMessage(requestType), recipientIds, data, tRequestHelper.fLocalizeTitle(requestType), result =>
		{
			// Success means the result has no error text. Only then are the recipients
			// blacklisted; onSent, when given, is told either way.
			bool success = string.IsNullOrEmpty(result.Error);
			if (success)
			{
				foreach (string recipientId in recipientIds)
				{
					fBlacklist(requestType, recipientId);
				}
			}
			if (onSent != null)
			{
				onSent(success, recipientIds);
			}
		});
	}

	private string fMagicAskSerialize()
	{
		return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "RequestType", eRequestType.MagicAsk.ToString() } });
	}

	private IEnumerator fRefreshRoutine()
	{
		while (true)
		{
			// When signed in with a valid session and refresh allowed, the routine refreshes and
			// then waits 60 seconds, followed by one more frame. Otherwise it waits a single frame
			// and checks again.
			if (AllowRefresh && tGame.Instance.fSignedIn() && tFacebook.fIsSessionValid())
			{
				fRefresh();
				yield return new WaitForSeconds(cRefreshSeconds);
			}
			yield return null;
		}
	}

	private void fRefresh()
	{
		FB.API(tFacebookHelper.fRequestUrlBuild(new string[] { tFacebookHelper.cTokenMe, tFacebookHelper.cTokenAppRequests }), Facebook.HttpMethod.GET, result =>
		{
			// A failed call, or a body that does not deserialize to a JSON object, leaves the
			// current list and the listeners untouched.
			Dictionary<string, object> answer = string.IsNullOrEmpty(result.Error) ? MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object> : null;
			if (answer == null)
			{
				return;
			}

			// The list is rebuilt from scratch. Auto-accepted requests are accepted and deleted at
			// once and are never listed. Entries of unknown type come back null and are dropped.
			mRequests.Clear();
			foreach (Dictionary<string, object> requestData in (List<object>)answer[tFacebookHelper.cTokenData])
			{
				iRequest request = fDeserialize(tFacebookHelper.fFacebookRequestDeserialize(requestData, requestData), requestData);
				if (request != null && request.AutoAccept)
				{
					request.fAccept();
					tFacebookHelper.fRequestDelete(request.FacebookRequest.RequestId);
				}
				else if (request != null)
				{
					mRequests.Add(request);
				}
			}

			// Iterates over a copy so a listener can add or remove itself while being notified.
			foreach (iRequestNotify notify in mNotifies.ToArray())
			{
				notify.fOnRequestsRefreshed(mRequests);
			}
		});
	}

	private iRequest fDeserialize(tFacebookRequest facebookRequest, Dictionary<string, object> requestData)
	{
		switch (facebookRequest.RequestType)
		{
			case eRequestType.Challenge: return tChallengeRequest.fDeserialize(facebookRequest, requestData);
			case eRequestType.GateKeyAsk: return tGateKeyAskRequest.fDeserialize(facebookRequest, requestData);
			case eRequestType.GateKeyAnswer: return tGateKeyAnswerRequest.fDeserialize(facebookRequest, requestData);
			case eRequestType.Invite: return tInviteRequest.fDeserialize(facebookRequest, requestData);
			case eRequestType.MagicAsk:
			// Both magic types map to tMagicRequest, which branches on the type when accepted.
			case eRequestType.MagicAnswer: return new tMagicRequest(facebookRequest);
			default: return null;
		}
	}

	/// <summary>
	/// The local removal and the listener notice happen immediately, without waiting for the
	/// Facebook delete. onDeleted may be null.
	/// </summary>
	private void fRemove(iRequest request, Action<bool, string> onDeleted)
	{
		mRequests.Remove(request);
		tFacebookHelper.fRequestDelete(request.FacebookRequest.RequestId, onDeleted);
		foreach (iRequestNotify notify in mNotifies.ToArray())
		{
			notify.fOnRequestRemoved(request.FacebookRequest.RequestId);
		}
	}

	private void fOnLogout()
	{
		// Only the received requests are cleared; the blacklist and any pending wall post stay as
		// they are.
		mRequests.Clear();
		foreach (iRequestNotify notify in mNotifies.ToArray())
		{
			notify.fOnRequestsRefreshed(mRequests);
		}
	}

	private void fBlacklist(eRequestType requestType, string playerId)
	{
		mBlacklist.Add(requestType + ":" + playerId);
	}
}
