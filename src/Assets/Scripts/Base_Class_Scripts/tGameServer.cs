// The game server client: keeps the local player data; with no server reachable it answers "not signed in".
using System;
using System.Collections.Generic;
using System.Linq;

public class tGameServer
{
	public event Action OnSoftSyncComplete = delegate { };
	public event Action OnHardSyncComplete = delegate { };

	public tGameClientPlayerData PlayerData { get; private set; }

	private string mFacebookId;
	private string mFacebookToken;

	public void fInitialize()
	{
		if (PlayerData == null)
		{
			PlayerData = new tGameClientPlayerData(0);
		}
	}

	public void fHackReset()
	{
	}

	public void fHackRestart()
	{
	}

	public void fHackRemoveUserData()
	{
	}

	public bool fSignedIn()
	{
		return false;
	}

	public ulong fGetTitleAccountIdUnsigned()
	{
		return (ulong)PlayerData.fGetTitleAccountId();
	}

	public void fFacebookSignIn(string facebookId, string facebookToken)
	{
		mFacebookId = facebookId;
		mFacebookToken = facebookToken;
	}

	public bool fCanAuthenticate()
	{
		return false;
	}

	public void fStartAuthentication()
	{
	}

	public bool fAuthenticated()
	{
		return false;
	}

	public void fSoftSyncGameSave()
	{
		PlayerData.fSave();
		OnSoftSyncComplete();
	}

	public bool fHardSyncNeeded()
	{
		return false;
	}

	public void fHardSyncGo()
	{
		OnHardSyncComplete();
	}

	public bool fHardSyncTriggered()
	{
		return false;
	}

	public bool fCurrentlyHardSyncing()
	{
		return false;
	}

	public void fFinalizeHardSync()
	{
	}

	public void fSaveAndSync()
	{
		PlayerData.fSave();
	}

	public void fDeleteLocalData()
	{
		PlayerData.fDeleteSaveFiles();
	}

	public void fLevelProgressUnlockModify(int actId, int groupId, int levelId)
	{
		PlayerData.fSetLevelProgressUnlock(actId, groupId, levelId);
	}

	public void fLevelProgressScoreModify(int levelIndex, int score, int medal)
	{
		List<int> scores = PlayerData.fLevelProgressScores().ToList();
		List<int> medals = PlayerData.fLevelProgressMedals().ToList();
		while (scores.Count <= levelIndex)
		{
			scores.Add(0);
			medals.Add((int)tLevelStats.tMedal.cNone);
		}
		scores[levelIndex] = score;
		medals[levelIndex] = medal;
		PlayerData.fSetLevelProgressScores(scores.ToArray(), medals.ToArray());
	}

	public void fLevelProgressReset()
	{
		int count = PlayerData.fLevelProgressScores().Count();
		PlayerData.fSetLevelProgressUnlock(0, 0, 0);
		PlayerData.fSetLevelProgressScores(new int[count], Enumerable.Repeat((int)tLevelStats.tMedal.cNone, count).ToArray());
	}

	public void fFlagDataReset()
	{
		PlayerData.fClearFlags();
	}

	public void fFlagDataSet(string flagName, bool value, Action<tResponseArgs> onResponse)
	{
		PlayerData.fSetFlag(flagName, value);
		if (onResponse != null)
		{
			onResponse(new tResponseArgs());
		}
	}

	public void fPlayerStatsMagicModify(float magic)
	{
		PlayerData.fSetCurrentMagic(magic);
	}

	public void fInventoryItemsReset()
	{
		PlayerData.fClearInventory();
		PlayerData.fClearTimers();
	}

	public void fPurchaseOfferWithGems(iOffer offer, Action<tResponseArgs> onResponse)
	{
		Dictionary<string, tItem> items = PlayerData.fInventoryItems();
		tPurchaseResponseArgs response = new tPurchaseResponseArgs(null, offer);

		tItem gems;
		if (items.TryGetValue(tInventoryData.cGemId, out gems))
		{
			response.ExpectedGemTotal = (uint)gems.count;
		}

		tItem owned;
		int count = (items.TryGetValue(offer.InventoryItemId, out owned) ? owned.count : 0) + (int)offer.Count;
		response.Items = new List<tPurchaseResponseArgs.tPurchasedItem>
		{
			new tPurchaseResponseArgs.tPurchasedItem { definitionId = tInventoryData.fGetItemDef(offer.InventoryItemId).ServerId, count = count }
		};
		onResponse(response);
	}

	public void fRefreshContentManifest(Action<tRefreshContentManifestResponseArgs> onResponse)
	{
		onResponse(new tRefreshContentManifestResponseArgs());
	}

	public void fProfileRequest(Action<tResponseArgs> onResponse)
	{
		onResponse(new tProfileResponseArgs());
	}

	public class tResponseArgs
	{
		public tResponseArgs()
		{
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
		public tProfileResponseArgs()
		{
			Friends = new List<tPlayerData>();
		}

		public IEnumerable<tPlayerData> Friends { get; private set; }
		public tPlayerData Player { get; private set; }
	}

	public class tInventoryLoadResponseArgs : tResponseArgs
	{
	}
}
