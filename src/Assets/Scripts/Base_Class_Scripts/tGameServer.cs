// The game server client: signs in to the game's server (stubs/GameServer), keeps the player's data saved locally and synced
// with the server (soft sync of the changes, hard sync taking the server's state), buys offers with gems, refreshes the
// content manifest and asks for friends' progress.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Each server call goes through GameServer.Instance, which returns a JSON string that fReply
/// checks. mToken, set by fStartAuthentication, is the signed-in state. A hard sync takes two
/// steps: fHardSyncGo stores the server's state in mHardSyncState, and fFinalizeHardSync applies
/// it; fHardSyncTriggered reports true between the two.
/// </summary>
public class tGameServer
{
	private const string cTitleAccountIdKey = "tGameServer.TitleAccountId";
	private const string cPasswordKey = "tGameServer.Password";

	public event Action OnSoftSyncComplete = delegate { };
	public event Action OnHardSyncComplete = delegate { };

	public tGameClientPlayerData PlayerData { get; private set; }

	private string mFacebookId;
	private string mFacebookToken;
	private string mToken;
	private bool mAccountChanged;
	private bool mHardSyncNeeded;
	private bool mHardSyncTriggered;
	private bool mHardSyncing;
	private tSyncObject mHardSyncState;

	public void fInitialize()
	{
		if (PlayerData == null)
		{
			// With no stored id the default "0" gives account 0 until sign-in assigns one.
			PlayerData = new tGameClientPlayerData(long.Parse(PlayerPrefs.GetString(cTitleAccountIdKey, "0")));
		}
	}

	public void fHackReset()
	{
		// Without a token, fSignedIn and fAuthenticated report false, and later soft syncs only
		// save locally.
		mToken = null;
	}

	public void fHackRestart()
	{
		// Reloads the player once after fStartAuthentication has switched to another account.
		if (mAccountChanged)
		{
			mAccountChanged = false;
			tGame.Instance.Player.fLoad();
		}
	}

	public void fHackRemoveUserData()
	{
		mToken = null;
		PlayerPrefs.DeleteKey(cPasswordKey);
		PlayerPrefs.Save();
	}

	public bool fSignedIn()
	{
		return mToken != null;
	}

	public ulong fGetTitleAccountIdUnsigned()
	{
		// In C#'s default unchecked context a negative id wraps around, so -1 becomes
		// ulong.MaxValue.
		return (ulong)PlayerData.fGetTitleAccountId();
	}

	public void fFacebookSignIn(string facebookId, string facebookToken)
	{
		mFacebookId = facebookId;
		mFacebookToken = facebookToken;
	}

	public bool fCanAuthenticate()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void fStartAuthentication()
	{
		// On a first run the stored password is empty; the reply supplies the account id, password
		// and token kept from then on.
		tUserAuth auth = new tUserAuth
		{
			titleAccountId = PlayerData.fGetTitleAccountId(),
			password = PlayerPrefs.GetString(cPasswordKey, string.Empty),
			facebookId = mFacebookId,
			facebookToken = mFacebookToken,
			version = tGame.Instance.fGetClientVersion()
		};
		JsonNode reply = fReply(GameServer.Instance.SignIn(JSONSerializer.Serialize(auth)), new tResponseArgs());
		// When the server refuses, nothing is stored and the token keeps its old value.
		if (reply == null)
		{
			return;
		}
		auth = JSONSerializer.Deserialize<tUserAuth>(reply.ToJsonString());
		PlayerPrefs.SetString(cTitleAccountIdKey, auth.titleAccountId.ToString());
		PlayerPrefs.SetString(cPasswordKey, auth.password);
		PlayerPrefs.Save();
		// Local data under account 0 takes the server's id. Data still under another id is
		// replaced by fresh data for the server's account, and mAccountChanged lets fHackRestart
		// reload the player.
		PlayerData.fSetTitleAccountIdIfCurrently0(auth.titleAccountId);
		if (PlayerData.fGetTitleAccountId() != auth.titleAccountId)
		{
			PlayerData = new tGameClientPlayerData(auth.titleAccountId);
			mAccountChanged = true;
		}
		mToken = auth.token;
		PlayerData.fSetCatalogs(JSONSerializer.Deserialize<List<tStoreCatalogResponseArgs.tServerCatalog>>(GameServer.Instance.Catalog()));
	}

	public bool fAuthenticated()
	{
		return mToken != null;
	}

	public void fSoftSyncGameSave()
	{
		// Without a token the data is only saved locally.
		if (mToken == null)
		{
			PlayerData.fSave();
		}
		else
		{
			PlayerData.fSaveForSync();
			tSyncObject syncObject = PlayerData.fGetSoftSyncObject(PlayerData.fGetTitleAccountId());
			tSyncRequest request = new tSyncRequest { JsonHash = PlayerData.fGetSyncHash(syncObject), SyncObject = syncObject };
			JsonNode reply = fReply(GameServer.Instance.Sync(mToken, JSONSerializer.Serialize(request)), new tResponseArgs());
			// Only an explicit "accepted": false sets mHardSyncNeeded; a refused call (null reply)
			// clears it.
			if (reply != null && (bool)reply["accepted"])
			{
				PlayerData.fSoftSyncSuccessful();
			}
			mHardSyncNeeded = reply != null && !(bool)reply["accepted"];
		}
		OnSoftSyncComplete();
	}

	public bool fHardSyncNeeded()
	{
		return mHardSyncNeeded;
	}

	public void fHardSyncGo()
	{
		// Needed is cleared, triggered stays set until fFinalizeHardSync, and syncing is true only
		// while this call runs. OnHardSyncComplete handlers therefore see syncing as false.
		mHardSyncNeeded = false;
		mHardSyncTriggered = true;
		mHardSyncing = true;
		JsonNode reply = fReply(GameServer.Instance.Load(mToken), new tResponseArgs());
		// A refused load leaves mHardSyncState null, so fFinalizeHardSync then only resets the
		// flags.
		mHardSyncState = (reply == null) ? null : JSONSerializer.Deserialize<tSyncObject>(reply.ToJsonString());
		mHardSyncing = false;
		OnHardSyncComplete();
	}

	public bool fHardSyncTriggered()
	{
		return mHardSyncTriggered;
	}

	public bool fCurrentlyHardSyncing()
	{
		return mHardSyncing;
	}

	public void fFinalizeHardSync()
	{
		// The server's state replaces the local data and is saved; clearing the state and the
		// trigger afterwards lets the next hard sync start fresh.
		if (mHardSyncState != null)
		{
			PlayerData.fSetServerState(mHardSyncState);
			PlayerData.fSave();
		}
		mHardSyncState = null;
		mHardSyncTriggered = false;
	}

	public void fSaveAndSync()
	{
		fSoftSyncGameSave();
		if (mHardSyncNeeded)
		{
			fHardSyncGo();
		}
	}

	public void fDeleteLocalData()
	{
		PlayerData.fDeleteSaveFiles();
	}

	public void fLevelProgressUnlockModify(int actId, int groupId, int levelId)
	{
		PlayerData.fSetLevelProgressUnlock(actId, groupId, levelId);
		PlayerData.fSave();
	}

	public void fLevelProgressScoreModify(int levelIndex, int score, int medal)
	{
		List<int> scores = PlayerData.fLevelProgressScores().ToList();
		List<int> medals = PlayerData.fLevelProgressMedals().ToList();
		// Both lists grow with a zero score and no medal up to levelIndex. For example, two stored
		// scores and levelIndex 4 add indices 2 to 4 before index 4 is set.
		while (scores.Count <= levelIndex)
		{
			scores.Add(0);
			medals.Add((int)tLevelStats.tMedal.cNone);
		}
		scores[levelIndex] = score;
		medals[levelIndex] = medal;
		PlayerData.fSetLevelProgressScores(scores.ToArray(), medals.ToArray());
		PlayerData.fSave();
	}

	public void fLevelProgressReset()
	{
		// The number of levels is kept: 12 stored scores become 12 zeros and 12 "none" medals, and
		// the unlock goes back to act 0, group 0, level 0.
		int count = PlayerData.fLevelProgressScores().Count();
		PlayerData.fSetLevelProgressUnlock(0, 0, 0);
		PlayerData.fSetLevelProgressScores(new int[count], Enumerable.Repeat((int)tLevelStats.tMedal.cNone, count).ToArray());
		PlayerData.fSave();
	}

	public void fFlagDataReset()
	{
		PlayerData.fClearFlags();
		PlayerData.fSave();
	}

	public void fFlagDataSet(string flagName, bool value, Action<tResponseArgs> onResponse)
	{
		PlayerData.fSetFlag(flagName, value);
		PlayerData.fSave();
		// The flag changes only locally; the callback gets a default, succeeded response.
		if (onResponse != null)
		{
			onResponse(new tResponseArgs());
		}
	}

	public void fPlayerStatsMagicModify(float magic)
	{
		PlayerData.fSetCurrentMagic(magic);
		PlayerData.fSave();
	}

	public void fInventoryItemsReset()
	{
		PlayerData.fClearInventory();
		PlayerData.fClearTimers();
		PlayerData.fSave();
	}

	public void fPurchaseOfferWithGems(iOffer offer, Action<tResponseArgs> onResponse)
	{
		tPurchaseResponseArgs response = new tPurchaseResponseArgs(null, offer);
		tInventoryItemDef item = tInventoryData.fGetItemDef(offer.InventoryItemId);
		// An offer with no item definition sends item id 0 and ends with an empty Items list.
		long itemId = (item == null) ? 0 : item.ServerId;
		JsonNode reply = fReply(GameServer.Instance.Purchase(mToken, offer.OfferId, tInventoryData.fGetItemDef(tInventoryData.cGemId).ServerId, itemId), response);
		if (reply != null)
		{
			// A reply carries the new gem total in "gems" and the item's count in "count"; on a
			// refusal fReply has marked the response failed, and Items stays null.
			response.ExpectedGemTotal = (uint)reply["gems"];
			response.Items = new List<tPurchaseResponseArgs.tPurchasedItem>();
			if (item != null)
			{
				response.Items.Add(new tPurchaseResponseArgs.tPurchasedItem { definitionId = itemId, count = (int)reply["count"] });
			}
		}
		onResponse(response);
		// Only a successful purchase is saved and synced, after the caller has seen the response.
		if (response.Succeeded)
		{
			fSaveAndSync();
		}
	}

	public void fRefreshContentManifest(Action<tRefreshContentManifestResponseArgs> onResponse)
	{
		tRefreshContentManifestResponseArgs response = new tRefreshContentManifestResponseArgs();
		JsonNode reply = fReply(GameServer.Instance.Manifest(), response);
		if (reply != null)
		{
			PlayerData.fSetManifest(JSONSerializer.Deserialize<tContentManifest>(reply.ToJsonString()));
		}
		onResponse(response);
	}

	public void fProfileRequest(Action<tResponseArgs> onResponse)
	{
		string[] friendIds = tGame.Instance.Player.FacebookProfile.fGetFriends().Select(friend => friend.fGetId()).ToArray();
		JsonNode reply = fReply(GameServer.Instance.Profiles(mToken, JSONSerializer.Serialize(friendIds)), new tResponseArgs());
		if (reply == null)
		{
			// On a refusal the callback receives null, not a failed response.
			onResponse(null);
			return;
		}
		List<tPlayerData> players = reply.AsArray().Select(profile => fPlayerData((string)profile["facebookId"], JSONSerializer.Deserialize<tSyncObject>(profile["save"].ToJsonString()))).ToList();
		// The reply's first entry becomes the player and the rest become the friends, in reply
		// order.
		onResponse(new tProfileResponseArgs(players[0], players.Skip(1)));
	}

	private tPlayerData fPlayerData(string facebookId, tSyncObject save)
	{
		// Scores are ordered by level index and summed, so 100, 250 and 0 give 350; each medal
		// count is the number of levels holding that medal.
		int[] scores = save.levelStats.OrderBy(stat => stat.index).Select(stat => stat.score).ToArray();
		Func<tLevelStats.tMedal, int> medals = medal => save.levelStats.Count(stat => stat.medal == (int)medal);
		return new tPlayerData(facebookId, new tProgressionData((tLevelStats.tActId)save.progress.unlockedAct, (tLevelStats.tLevelId)save.progress.unlockedLevel, scores.Sum(),
			new tMedalData(medals(tLevelStats.tMedal.cBronze), medals(tLevelStats.tMedal.cSilver), medals(tLevelStats.tMedal.cGold), medals(tLevelStats.tMedal.cPlatinum)), scores));
	}

	// The server's answer, or null with the response set failed when it answers an error.
	private JsonNode fReply(string json, tResponseArgs response)
	{
		// Only a JSON object with a non-null "error" counts as a refusal; arrays, such as the
		// profiles reply, pass through.
		JsonNode reply = JsonNode.Parse(json);
		if (reply is JsonObject && reply["error"] != null)
		{
			tGame.fWarning("tGameServer - the server refused: " + reply["error"]);
			response.fSetFailed((string)reply["error"]);
			return null;
		}
		return reply;
	}

	public class tResponseArgs
	{
		public tResponseArgs()
		{
			// Every response starts out succeeded; only fSetFailed changes that.
			Succeeded = true;
		}

		public bool Succeeded { get; protected set; }
		public string Error { get; protected set; }
		public bool TimeOut { get; protected set; }

		public void fSetFailed(string error)
		{
			Succeeded = false;
			Error = error;
		}
	}

	public class tPurchaseResponseArgs : tResponseArgs
	{
		public tPurchaseResponseArgs(string error, iOffer offer)
		{
			Offer = offer;
			if (error != null)
			{
				fSetFailed(error);
			}
		}

		public iOffer Offer { get; private set; }
		public bool Cancelled { get; set; }
		public uint? ExpectedGemTotal { get; set; }
		public List<tPurchasedItem> Items { get; set; }

		public class tPurchasedItem
		{
			public long definitionId;
			public int count;
			public long? instanceId;
		}
	}

	public class tStoreCatalogResponseArgs : tResponseArgs
	{
		public static Dictionary<string, tOfferPatch> fConvertOffers(tServerCatalog[] catalogs)
		{
			Dictionary<string, tOfferPatch> patches = new Dictionary<string, tOfferPatch>();
			foreach (tServerCatalog catalog in catalogs)
			{
				// A later catalog with the same offerId replaces the earlier patch. Tags and
				// counts are copied into new lists, and null stays null.
				patches[catalog.offerId] = new tOfferPatch
				{
					Collections = catalog.collections,
					GemCost = catalog.gemCost,
					CashCost = catalog.cashCost,
					ProductId = catalog.productId,
					IapId = catalog.iapId,
					Tags = (catalog.tags != null) ? new List<tProductTag>(catalog.tags) : null,
					ProductCounts = (catalog.productCounts != null) ? new List<tProductCount>(catalog.productCounts) : null
				};
			}
			return patches;
		}

		public class tOfferPatch
		{
			public IEnumerable<string> Collections;
			public int? GemCost;
			public string CashCost;
			public long? ProductId;
			public string IapId;
			public List<tProductTag> Tags;
			public List<tProductCount> ProductCounts;
		}

		public class tProductTag
		{
			public string key;
		}

		public class tProductCount
		{
			public string key;
			public int value;
		}

		public class tServerCatalog
		{
			public string offerId;
			public string[] collections;
			public int? gemCost;
			public string cashCost;
			public long? productId;
			public string iapId;
			public tProductTag[] tags;
			public tProductCount[] productCounts;
		}
	}

	public class tRefreshContentManifestResponseArgs : tResponseArgs
	{
	}

	public class tProfileResponseArgs : tResponseArgs
	{
		public tProfileResponseArgs(tPlayerData player, IEnumerable<tPlayerData> friends)
		{
			Player = player;
			// ToList copies the friends, so the source sequence is not read again later.
			Friends = friends.ToList();
		}

		public IEnumerable<tPlayerData> Friends { get; private set; }
		public tPlayerData Player { get; private set; }
	}

	public class tInventoryLoadResponseArgs : tResponseArgs
	{
	}
}
