/*
 * Plain data classes for player and content-server payloads: an authentication record, a sync
 * request that wraps a player snapshot and an optional purchase to complete, and content manifests
 * that list downloadable asset bundles. The snapshot types (progress, level stats, flags, items,
 * timers) and content assets each offer fClone. fClone returns a new instance with the same field
 * values, so a caller can change the copy without touching the original.
 */
using System;
using System.Collections.Generic;

//Class containing data for server player authentication
public class tUserAuth
{
    //Load data for unique id generation
    public Int64 titleAccountId;
    public Int64 userName;
    public string password;
    public string facebookId;
    public string facebookToken;
    public string version;
    public string language;
    public string platform;
    public string token;
}

/// <summary>
/// Purchase record sent along with a sync; numeric fields start at zero and string fields at null
/// until filled in.
/// </summary>
public class tTransactionToComplete
{
	public Int64 id = 0;
	public Int64 titleAccountId = 0;
  	public string receipt;
	public string externalTransactionIdentifier;
	public string currency;
	public float paidAmount = 0;
	public string transactionTime;
}

//class used for storing and loading data
public class tSyncRequest
{
	public string JsonHash;
	public tSyncObject SyncObject;
	public tTransactionToComplete TransactionToComplete;
}
    
public class tSyncObject
{
	public Int64 titleAccountId;
	public int currentSyncId = 0;
    public tPlayerProgress progress;
    public List<tLevelStat> levelStats;
    public List<tPlayerFlag> flags;
    public List<tItem> inventory;
    public List<tItemTimer> timers;
}

public class tPlayerProgress
{
	public int unlockedAct;
	public int unlockedGroup;
	public int unlockedLevel;
	public float magic = 0;

	/// <summary>
	/// Copies field by field; every member is a value type, so the clone shares nothing with the
	/// source.
	/// </summary>
	public tPlayerProgress fClone()
	{
		tPlayerProgress result = new tPlayerProgress
		{
			unlockedAct = unlockedAct,
			unlockedGroup = unlockedGroup,
			unlockedLevel = unlockedLevel,
			magic = magic
		};

		return result;
	}
}

public class tLevelStat
{
    public int index;
    public int score;
    public int medal;

	public tLevelStat fClone()
	{
		tLevelStat result = new tLevelStat
		{
			index = this.index,
			score = this.score,
			medal = this.medal
		};
		
		return result;
    }
}

public class tPlayerFlag
{
	public string key;
	public bool value;

	public tPlayerFlag fClone()
	{
		tPlayerFlag result = new tPlayerFlag
		{
			key = key,
			value = value
		};

		return result;
	}
}

public class tItem
{
	public Int64 id;
	public Int64 definitionId = 0;
	public Int32 count;
	public string instanceValues;
	public Int64 expiresAt;

	/// <summary>
	/// instanceValues is copied by reference, which does no harm because C# strings are immutable;
	/// the other fields are value types.
	/// </summary>
	public tItem fClone()
	{
		tItem result = new tItem
		{
			id = id,
			definitionId = definitionId,
			count = count,
			instanceValues = instanceValues,
			expiresAt = expiresAt
		};

		return result;
	}
}

public class tItemTimer
{
	public Int64 definitionId = 0;
	public Int64 startTime = 0;

	public tItemTimer fClone()
	{
		tItemTimer result = new tItemTimer
		{
			definitionId = definitionId,
			startTime = startTime
		};

		return result;
	}
}

//Content Server data
public class tContentAssetResponse
{
    public List<tContentAsset> assetBundle;
}

public class tContentManifest
{
	/// <summary>
	/// Sets the version to 1 so that a newly built manifest does not report the default of 0.
	/// </summary>
	public tContentManifest()
	{
		// By default, this is our first pass at the manifest
		manifestVersion = 1;
	}
	public Int64 manifestVersion;
	public List<tContentAsset> assetBundles;
}

public class tContentAsset
{
	public Int64 id;
    public string name;
    public string url;
    public int version;
	public List<string> dependencies;
	public string crC32;

	/// <summary>
	/// dependencies must be non-null, because the foreach enumerates it directly. The result gets
	/// its own new list holding the same strings, so adding to or removing from one asset's list
	/// leaves the other's unchanged.
	/// </summary>
	public tContentAsset fClone()
	{
		List<String> dependenciesCopy = new List<string>();
		foreach (String i in dependencies)
			dependenciesCopy.Add (i);

		tContentAsset result = new tContentAsset
		{
			id = id,
			name = name,
			url = url,
			version = version,
			dependencies = new List<String>(dependenciesCopy),
			crC32 = crC32
		};

		return result;
	}
}
