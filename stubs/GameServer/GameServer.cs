// Stand-in for the game's own server that tGameServer talks to: accounts and sign-in, the synced save, the store catalog
// from the game's offer table, gem purchases against the synced gems (cash ones answer unpaid), the content manifest and
// friends' progress. In-process, on JSON strings; it keeps its accounts in a file, so a restart of the program finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

public class GameServer
{
	static GameServer sInstance;
	readonly string mFile;
	readonly JsonObject mAccounts;
	readonly Dictionary<string, string> mSessions = new Dictionary<string, string>();

	// The one server of this machine: it keeps its accounts in the data folder of its first use.
	public static GameServer Instance
	{
		get { return sInstance ?? (sInstance = new GameServer(Path.Combine(Application.persistentDataPath, "GameServer.json"))); }
	}

	GameServer(string file)
	{
		mFile = file;
		mAccounts = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
	}

	// tUserAuth in; the account found by Facebook id, else by id and password, else a new one; tUserAuth with a session token out.
	public string SignIn(string authJson)
	{
		JsonNode auth = JsonNode.Parse(authJson);
		string facebookId = (string)auth["facebookId"];
		JsonNode account;
		if (!string.IsNullOrEmpty(facebookId))
			account = mAccounts.Select(a => a.Value).FirstOrDefault(a => (string)a["facebookId"] == facebookId);
		else if (mAccounts.TryGetPropertyValue(auth["titleAccountId"].ToString(), out account) && (string)account["password"] != (string)auth["password"])
			account = null;
		if (account == null)
		{
			account = new JsonObject { ["titleAccountId"] = mAccounts.Count + 1, ["password"] = Guid.NewGuid().ToString("N"), ["facebookId"] = facebookId, ["syncId"] = -1,
				["save"] = new JsonObject { ["progress"] = new JsonObject(), ["levelStats"] = new JsonArray(), ["flags"] = new JsonArray(), ["inventory"] = new JsonArray(), ["timers"] = new JsonArray() } };
			mAccounts[account["titleAccountId"].ToString()] = account;
			Store();
		}
		string token = Guid.NewGuid().ToString("N");
		mSessions[token] = account["titleAccountId"].ToString();
		return new JsonObject { ["titleAccountId"] = account["titleAccountId"].DeepClone(), ["password"] = (string)account["password"], ["facebookId"] = facebookId, ["token"] = token }.ToJsonString();
	}

	// tSyncRequest in; applied when its hash holds and its sync id follows the account's. Answers {accepted, currentSyncId}.
	public string Sync(string token, string requestJson)
	{
		JsonNode account = Account(token);
		JsonNode request = JsonNode.Parse(requestJson);
		JsonNode sync = request["SyncObject"];
		if (account == null || sync == null)
			return Error("Error_Request_NotSignedIn");
		if (Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(sync.ToJsonString()))) != (string)request["JsonHash"])
			return Error("Error_Request_BadHash");
		bool accepted = (int)sync["currentSyncId"] == (int)account["syncId"] + 1;
		if (accepted)
		{
			JsonNode save = account["save"];
			save["progress"] = sync["progress"].DeepClone();
			Merge(save, sync, "levelStats", "index");
			Merge(save, sync, "flags", "key");
			Merge(save, sync, "inventory", "definitionId");
			Merge(save, sync, "timers", "definitionId");
			account["syncId"] = (int)sync["currentSyncId"];
			Store();
		}
		return new JsonObject { ["accepted"] = accepted, ["currentSyncId"] = (int)account["syncId"] }.ToJsonString();
	}

	// The account's whole synced save as a tSyncObject.
	public string Load(string token)
	{
		JsonNode account = Account(token);
		if (account == null)
			return Error("Error_Request_NotSignedIn");
		JsonObject save = account["save"].DeepClone().AsObject();
		save["titleAccountId"] = account["titleAccountId"].DeepClone();
		save["currentSyncId"] = (int)account["syncId"];
		return save.ToJsonString();
	}

	// The store catalog (tServerCatalog entries): the game's offer table.
	public string Catalog()
	{
		return JsonNode.Parse(((TextAsset)Resources.Load("Tables/OfferTable", typeof(TextAsset))).text)["OfferEntries"].ToJsonString();
	}

	// Buys an offer of the catalog: its gem cost is taken from the account's gems and its count added to the item.
	// Answers {gems, count}, or refuses: too few gems, or a cash offer (unpaid).
	public string Purchase(string token, string offerId, long gemDefinitionId, long itemDefinitionId)
	{
		JsonNode account = Account(token);
		JsonNode offer = JsonNode.Parse(Catalog()).AsArray().FirstOrDefault(o => (string)o["offerId"] == offerId);
		if (account == null || offer == null)
			return Error(account == null ? "Error_Request_NotSignedIn" : "Store_Error_MismatchedOffer");
		int gemCost = (int)offer["gemCost"];
		if (gemCost < 0 || !string.IsNullOrEmpty((string)offer["cashCost"]))
			return Error("Store_Error_Unpaid");
		JsonNode gems = Item(account, gemDefinitionId);
		if ((int)gems["count"] < gemCost)
			return Error("Store_Error_InsufficientGems");
		gems["count"] = (int)gems["count"] - gemCost;
		int count = 0;
		if (itemDefinitionId != 0)
		{
			JsonNode item = Item(account, itemDefinitionId);
			count = (int)item["count"] + (int)offer["count"];
			item["count"] = count;
		}
		Store();
		return new JsonObject { ["gems"] = (int)gems["count"], ["count"] = count }.ToJsonString();
	}

	// The content manifest (tContentManifest JSON) the server hands out: each package the content server serves, version 1,
	// with the CRC32 of its bytes.
	public string Manifest()
	{
		JsonArray assets = new JsonArray();
		lock (ContentServer.Packages)
			foreach (KeyValuePair<string, byte[]> package in ContentServer.Packages)
				assets.Add(new JsonObject { ["name"] = package.Key, ["url"] = package.Key, ["version"] = 1, ["dependencies"] = new JsonArray(), ["crC32"] = Crc32(package.Value).ToString() });
		return new JsonObject { ["manifestVersion"] = 1, ["assetBundles"] = assets }.ToJsonString();
	}

	static uint Crc32(byte[] data)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in data)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
		}
		return ~crc;
	}

	// The player's and the given Facebook friends' synced progress: [{facebookId, save}], the player first.
	public string Profiles(string token, string facebookIdsJson)
	{
		JsonNode account = Account(token);
		if (account == null)
			return Error("Error_Request_NotSignedIn");
		List<string> ids = JsonNode.Parse(facebookIdsJson).AsArray().Select(id => (string)id).ToList();
		JsonArray profiles = new JsonArray();
		foreach (JsonNode found in new[] { account }.Concat(mAccounts.Select(a => a.Value).Where(a => a != account && ids.Contains((string)a["facebookId"]))))
			profiles.Add(new JsonObject { ["facebookId"] = (string)found["facebookId"], ["save"] = found["save"].DeepClone() });
		return profiles.ToJsonString();
	}

	JsonNode Account(string token)
	{
		string id;
		return token != null && mSessions.TryGetValue(token, out id) ? mAccounts[id] : null;
	}

	static JsonNode Item(JsonNode account, long definitionId)
	{
		JsonArray inventory = account["save"]["inventory"].AsArray();
		JsonNode item = inventory.FirstOrDefault(i => (long)i["definitionId"] == definitionId);
		if (item == null)
			inventory.Add(item = new JsonObject { ["id"] = 0, ["definitionId"] = definitionId, ["count"] = 0, ["instanceValues"] = "", ["expiresAt"] = 0 });
		return item;
	}

	static void Merge(JsonNode save, JsonNode sync, string list, string key)
	{
		JsonArray kept = save[list].AsArray();
		foreach (JsonNode entry in sync[list]?.AsArray() ?? new JsonArray())
		{
			JsonNode old = kept.FirstOrDefault(k => k[key].ToJsonString() == entry[key].ToJsonString());
			if (old != null)
				kept.Remove(old);
			kept.Add(entry.DeepClone());
		}
	}

	static string Error(string error)
	{
		return new JsonObject { ["error"] = error }.ToJsonString();
	}

	void Store()
	{
		File.WriteAllText(mFile, mAccounts.ToJsonString());
	}
}
