/*
 * Holds one player's save data (progress, level scores, flags, inventory and item timers) and
 * keeps it on disk and in cloud saved games. Saves alternate between two slot files, each with a
 * small binary header in front of Base64-encoded JSON of the whole game state. Loading picks the
 * newest readable copy, cloud or local, and falls back to the other slot or to local files when
 * one fails. Three save states support server sync: the live player state, the last state the
 * server confirmed, and a frozen snapshot that a soft sync compares against the server state to
 * build a delta.
 */
using JalraRix.PackageDownloader;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class tGameClientPlayerData
{
    /// <summary>
    /// The whole object is serialized to JSON on every save and restored on load, so all of these
    /// fields persist, including the sync and save counters.
    /// </summary>
    private class tGameState
    {
        /// <summary>
        /// Live state that gameplay reads and writes; every accessor in this class works on this
        /// copy.
        /// </summary>
        public tSaveState playerState;
        /// <summary>
        /// Last state known to be on the server; soft syncs diff against it, and a successful soft
        /// sync or fSetServerState replaces it.
        /// </summary>
        public tSaveState serverState;
        /// <summary>
        /// Snapshot frozen by fSaveForSync and sent by soft sync; null when no sync is pending,
        /// which fDeltaStateSet reports.
        /// </summary>
        public tSaveState deltaState;
        public tContentManifest manifest;
        public List<tGameServer.tStoreCatalogResponseArgs.tServerCatalog> catalogs;
        /// <summary>
        /// Sent with soft syncs; set to the server's id plus one by fSetServerState and raised by
        /// one after each successful soft sync.
        /// </summary>
        public int currentSyncId;

        /// <summary>
        /// Rises by one on each fSave or fSaveForSync and is written into the file header, where
        /// the loader uses it to pick the newer slot.
        /// </summary>
        public int currentSaveCount;
        /// <summary>
        /// Index of the slot last written, 0 or 1; each save flips it before writing.
        /// </summary>
        public int currentSaveFileId;
    }

    /// <summary>
    /// One full copy of the player's saved data; the three states in tGameState are separate
    /// instances so that edits to one never reach the others.
    /// </summary>
    private class tSaveState
    {
        public tPlayerProgress progress;
        public List<tLevelStat> levelStats;
        public List<tPlayerFlag> flags;
        public List<tItem> inventory;
        public List<tItemTimer> timers;

        /// <summary>
        /// Builds a deep copy by cloning progress and every list element through their own fClone,
        /// so the result shares no lists or elements with this state. Any null list or null
        /// progress throws here.
        /// </summary>
        public tSaveState fClone()
        {
            tPlayerProgress _tPlayerProgress = progress.fClone();

            List<tLevelStat> _levelStats = new List<tLevelStat>();
            foreach (tLevelStat x in levelStats)
            {
                _levelStats.Add(x.fClone());
            }

            List<tPlayerFlag> _flags = new List<tPlayerFlag>();
            foreach (tPlayerFlag x in flags)
            {
                _flags.Add(x.fClone());
            }

            List<tItem> _items = new List<tItem>();
            foreach (tItem x in inventory)
            {
                _items.Add(x.fClone());
            }

            List<tItemTimer> _timers = new List<tItemTimer>();
            foreach (tItemTimer x in timers)
            {
                _timers.Add(x.fClone());
            }

            return new tSaveState()
            {
                progress = _tPlayerProgress,
                levelStats = _levelStats,
                flags = _flags,
                inventory = _items,
                timers = _timers,
            };
        }
    }

    private const string cFileName0 = "LocalPlayerData0.txt";
    private const string cFileName1 = "LocalPlayerData1.txt";
    /// <summary>
    /// The two alternating save slots; index 0 and 1 match currentSaveFileId and the write counts
    /// read by fGetLastSavedFileIndex.
    /// </summary>
    private string[] mFileNames = new string[]{ cFileName0, cFileName1};
    /// <summary>
    /// Static, so it is shared by every instance; a cloud save or load error turns it off, which
    /// sends later saves only to local files, and a successful cloud load turns it back on.
    /// </summary>
    public static bool mUsingCloudSaving = true;

    private tSavedGamesPlayer mSavedGamesHelper = new tSavedGamesPlayer();

    private long mTitleAccountId;
    /// <summary>
    /// Set only when a save header was read and its stored length matched, and cleared again if the
    /// payload then fails Base64 decoding.
    /// </summary>
    private bool mSaveFileFound;

    private tGameState mGameState;

    private const string cDefaultManifestTablePath = "Tables/Manifest";

    /// <summary>
    /// Loads the newest save for this account; when nothing could be loaded it starts a fresh
    /// state, otherwise it pushes the stored store catalogs into the offer table.
    /// </summary>
    public tGameClientPlayerData(long titleAccountId)
    {
        CheckpointProfiler.ProfileCheckpoint("TGameClientPlayerData Construct");
        mTitleAccountId = titleAccountId;
        fLoad(titleAccountId);
        // fLoad leaves mGameState null when no readable save exists, because every failure path
        // returns before the deserialize step.
        if (mGameState == null)
        {
            fSetInitialGameState();
        }
        else
        {
            fPatchOfferTable(mGameState.catalogs);
        }
        CheckpointProfiler.ProfileCheckpoint("TGameClientPlayerData Construct End");
    }

    public long fGetTitleAccountId()
    {
        return mTitleAccountId;
    }

    /// <summary>
    /// Writes straight to slot 0 with save count 0 and leaves the stored slot and count unchanged,
    /// so a slot file with a higher count is still the one the local loader prefers.
    /// </summary>
    public void fSetTitleAccountIdIfCurrently0(long titleAccountId)
    {
        if (mTitleAccountId == 0)
        {
            mTitleAccountId = titleAccountId;
            fSaveDataToFile(0, 0);
        }
    }

    #region Game State Initialization

    /// <summary>
    /// Resets all three save states to an empty game with magic at 100, a fresh default manifest
    /// and no catalogs.
    /// </summary>
    public void fSetInitialGameState()
    {
        tSaveState _saveState = new tSaveState
        {
            progress = new tPlayerProgress
            {
                magic = 100,
            },

            levelStats = new List<tLevelStat>(),

            flags = new List<tPlayerFlag>(),

            inventory = new List<tItem>(),
            timers = new List<tItemTimer>(),
        };

        int currentSaveFileId = 0;
        int currentSaveCount = 0;

        // Keeps the slot index and save count from any earlier state so the next save still
        // alternates slots and writes a count higher than the files already on disk.
        if (mGameState != null)
        {
            currentSaveFileId = mGameState.currentSaveFileId;
            currentSaveCount = mGameState.currentSaveCount;
        }

        // Each state gets its own clone, so the player, server and delta states start equal but
        // never share lists.
        mGameState = new tGameState
        {
            playerState = _saveState.fClone(),
            serverState = _saveState.fClone(),
            deltaState = _saveState.fClone(),

            catalogs = new List<tGameServer.tStoreCatalogResponseArgs.tServerCatalog>(),

            manifest = fLoadDefaultManifest(),

            currentSaveFileId = currentSaveFileId,
            currentSaveCount = currentSaveCount
        };
    }
    /// <summary>
    /// Puts the sync id far below any value the server could have handed back.
    /// </summary>
    public void fSetCurrentSyncIdVeryNegative()
    {
        mGameState.currentSyncId = -1000;
    }

    #endregion

    #region Level / Magic Data

    public void fLevelProgressUnlocked(out int outUnlockedActId, out int outUnlockedGroupId, out int outUnlockedLevelId)
    {
        outUnlockedActId = mGameState.playerState.progress.unlockedAct;
        outUnlockedGroupId = mGameState.playerState.progress.unlockedGroup;
        outUnlockedLevelId = mGameState.playerState.progress.unlockedLevel;
    }

    /// <summary>
    /// Returns an array snapshot, so later score changes do not appear in the returned sequence.
    /// </summary>
    public IEnumerable<int> fLevelProgressMedals()
    {
        return mGameState.playerState.levelStats.Select(x => x.medal).ToArray();        
    }
    public IEnumerable<int> fLevelProgressScores()
    {
        return mGameState.playerState.levelStats.Select(x => x.score).ToArray();
    }

    /// <summary>
    /// levelMedals must be at least as long as levelScores, or the loop throws an index error;
    /// entries past the end of levelScores are left as they are.
    /// </summary>
    public void fSetLevelProgressScores(int[] levelScores,int[] levelMedals)
    {
        // Pads the list with new entries whose index equals their list position. For example, 2
        // existing stats and 5 scores add stats with index 2, 3 and 4.
        while(mGameState.playerState.levelStats.Count < levelScores.Count())
        {
            mGameState.playerState.levelStats.Add(new tLevelStat { index = mGameState.playerState.levelStats.Count });
        }

        for(int i = 0; i < levelScores.Count(); i++)
        {
            mGameState.playerState.levelStats[i].score = levelScores[i];
            mGameState.playerState.levelStats[i].medal = levelMedals[i];
        }
    }

    public void fSetLevelProgressUnlock(int unlockedActId, int unlockedGroupId, int unlockedLevelId)
    {
        mGameState.playerState.progress.unlockedAct = unlockedActId;
        mGameState.playerState.progress.unlockedGroup = unlockedGroupId;
        mGameState.playerState.progress.unlockedLevel = unlockedLevelId;

    }

    public float fCurrentMagic()
    {
        return mGameState.playerState.progress.magic;
    }

    public void fSetCurrentMagic(float magic)
    {
        mGameState.playerState.progress.magic = magic;
    }

    #endregion

    #region Inventory


    /// <summary>
    /// Only the live player state is cleared; the server and delta states keep their items until
    /// the next sync or clone.
    /// </summary>
    public void fClearInventory()
    {
        mGameState.playerState.inventory = new List<tItem>();
    }

    /// <summary>
    /// Get a dictionary of the players items, referenced by their defId
    /// </summary>
    public Dictionary<string,tItem> fInventoryItems()
    {
        // Keys are the item definition's InventoryItemId; Dictionary.Add throws if two inventory
        // entries resolve to the same id.
        Dictionary<string, tItem> ret = new Dictionary<string, tItem>();
        foreach(tItem _item in mGameState.playerState.inventory)
        {
            tInventoryItemDef def = tInventoryData.fGetItemDef(_item.definitionId);
            ret.Add(def.InventoryItemId, _item);
        }

        return ret;
    }

    /// <summary>
    /// to be used only with the LocalPlayerData (debugging)
    /// </summary>
    public void fSetInventoryItemCount(long defId, long instanceId, int count)
    {
        // Turns a target count into a delta. With 5 held and 8 requested, the delta is +3; a
        // missing item is added first, without setting a count, and the full requested count
        // becomes the delta.
        int difference = count;

        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == defId);
        tInventoryItemDef itemDef = tInventoryData.fGetItemDef(defId);

        //if the item isn't there, add it
        if (_item != null)
        {
            {
                difference = count - _item.count;

            }
        }
        else
        {
            //add the item
            tItem newItem = new tItem
            {
                definitionId = defId,
                id = instanceId,
                instanceValues = string.Empty,
            };
            // The item is added before the delta runs, so fProcessInventoryItemsDelta finds it and
            // adds to it rather than creating a second entry.
            mGameState.playerState.inventory.Add(newItem);
        }

        // Going through the delta path applies the magic refill cap and timer rules and the expiry
        // pass, instead of writing the count directly.
        Dictionary<string, int> inventoryItemsDelta = new Dictionary<string, int>() { { itemDef.InventoryItemId, difference } };
        fProcessInventoryItemsDelta(inventoryItemsDelta);
    }

    /// <summary>
    /// Only changes an item already in the inventory; a missing item only logs a warning.
    /// </summary>
    public void fSetInventoryItemExpiresAt(long defId, long expiresAt)
    {
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == defId);

        if (_item != null)
        {
            _item.expiresAt = expiresAt;
        }
        else
        {
            Debug.LogWarning("fSetInventoryItemExpiresAt - There is no item in the inventory with defId {" + defId + "}");
        }
    }

    /// <summary>
    /// Updates an items count by a certain amount,
    /// </summary>
    public bool fUpdateInventoryItem(long defId, int count)
    {
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == defId);
        if (_item != null)
        {
            // Refuses any change that would leave the count at zero or below and returns false.
            // With 3 held, -3 is rejected while -2 leaves 1.
            if (_item.count + count <= 0)
            {
                tGame.fLog("fupdateInventoryItem - trying to subtract from current item count, but less than or equal to 0 ");
                return false;
            }
            else
            {
                _item.count += count;
            }
            return true;
        }
        else
        {
            tGame.fWarning("fupdateInventoryItem - Unable to update item " + defId + ", it doesn't exist in the inventory");
            return false;
        }
    }

    /// <summary>
    /// Updates an items count by a certain amount and set's it's instance values
    /// </summary>
    public bool fUpdateInventoryItem(long defId, int count, string instanceValues)
    {
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == defId);
        if (_item != null)
        {
            // Same rule as the overload above; instanceValues is replaced only when the count
            // change is accepted.
            if (_item.count + count <= 0)
            {
                tGame.fLog("fupdateInventoryItem - trying to subtract from current item count, but less than or equal to 0 ");
                return false;
            }
            else
            {
                _item.count += count;
                _item.instanceValues = instanceValues;
            }
            return true;
        }
        else
        {
            tGame.fWarning("fupdateInventoryItem - Unable to update item " + defId + ", it doesn't exist in the inventory");
            return false;
        }
    }

    /// <summary>
    /// Sets the item in
    /// </summary>
    public void fSetInventoryItem(tItem item)
    {
        // Replaces the whole stored object at the same list position, or appends it when no item
        // shares its definitionId.
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == item.definitionId);
        if (_item != null)
        {
            int index = mGameState.playerState.inventory.IndexOf(_item);
            mGameState.playerState.inventory[index] = item;
        }
        else
        {
            mGameState.playerState.inventory.Add(item);
        }
    }

    /// <summary>
    /// to be used only with the LocalPlayerData (debugging)
    /// </summary>
    public void fSetInventoryItems(Dictionary<string, tItem> inventoryItems)
    {
        // Dictionary keys are ignored; only the values go into the new inventory list, in
        // enumeration order.
        mGameState.playerState.inventory = new List<tItem>();
        foreach (KeyValuePair<string, tItem> _item in inventoryItems)
        {
            mGameState.playerState.inventory.Add(_item.Value);
        }
    }

    /// <summary>
    /// returns a dictionary of the initial inventory data
    /// </summary>
    public Dictionary<string, tItem> fInitialInventory()
    {
        Dictionary<string, tItem> retDict = new Dictionary<string, tItem>();
        // Without initial player data the result is empty rather than partial.
        if (tInitialPlayerData.Instance == null)
            return retDict;

        // Each entry stores the definition's server id, which is the id inventory lookups match
        // against, with the count taken from the initial player data.
        retDict["magicExpansion"] = new tItem
        {
            definitionId = tInventoryData.fGetItemDef("magicExpansion").ServerId,
            count = tInitialPlayerData.Instance.MagicExpansionCount,
            instanceValues = string.Empty
        };
        retDict["refillMagicFull"] = new tItem
        {
            definitionId = tInventoryData.fGetItemDef("refillMagicFull").ServerId,
            count = tInitialPlayerData.Instance.MagicRefillCount,
            instanceValues = string.Empty
        };
        retDict["gem"] = new tItem
        {
            definitionId = tInventoryData.fGetItemDef("gem").ServerId,
            count = tInitialPlayerData.Instance.GemCount,
            instanceValues = string.Empty
        };
        retDict["spin"] = new tItem
        {
            definitionId = tInventoryData.fGetItemDef("spin").ServerId,
            count = tInitialPlayerData.Instance.SpinTokenCount,
            instanceValues = string.Empty
        };

        return retDict;
    }

    /// <summary>
    /// Give the user an item and save it.
    /// </summary>
    public void fAddInventoryItem(long defId, int addNum, long? instanceId, string instanceValues, long expiresAt = 0)
    {
        // Unlike the update and consume methods, this path always saves to disk at the end.
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == defId);
        tInventoryItemDef itemDef = tInventoryData.fGetItemDef(defId);

        //if the item isn't there, add it
        if (_item != null)
        {
            // For an existing item, id, instanceValues and expiresAt change only when the caller
            // supplies a value, a non-empty string or a positive time.
            if (instanceId.HasValue)
                _item.id = instanceId.Value;
            if (!string.IsNullOrEmpty(instanceValues))
                _item.instanceValues = instanceValues;
            if (expiresAt > 0)
                _item.expiresAt = expiresAt;
        }
        else
        {
            // A missing item is added first, so the following delta finds it; the magicExpansion
            // branch in fProcessInventoryItemsDelta, which only runs for items not found, is
            // therefore not reached from here.
            _item = new tItem()
            {
                definitionId = defId,
                id = instanceId.HasValue ? instanceId.Value : 0,
                instanceValues = instanceValues ?? string.Empty,
                expiresAt = expiresAt
            };

            mGameState.playerState.inventory.Add(_item);
        }

        // addNum may be negative; the delta step logs an error and keeps the count if the result
        // would drop below zero.
        Dictionary<string, int> inventoryItemsDelta = new Dictionary<string, int>() { { itemDef.InventoryItemId, addNum } };
        fProcessInventoryItemsDelta(inventoryItemsDelta);
        fSave();
    }

    /// <summary>
    /// Reduce from player's inventory, shouldn't restrict the amount we are trying to subtract from
    /// </summary>
    public bool fConsumeInventoryItem(long defId, int quantity)
    {
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == defId);
        tInventoryItemDef itemDef = tInventoryData.fGetItemDef(defId);
        if (_item != null)
        {
            // Allows consuming down to exactly zero: with 3 held, consuming 3 succeeds and leaves
            // 0. The change is not saved here.
            if (_item.count - quantity >= 0)
            {
                Dictionary<string, int> inventoryItemsDelta = new Dictionary<string, int>() { { itemDef.InventoryItemId, quantity * -1 } };
                fProcessInventoryItemsDelta(inventoryItemsDelta);
                return true;
            }
            else
            {
                tGame.fLog("fConsumeInventoryItem - quantity too low for item [" + defId + "] when trying to consume");
                return false;
            }
        }
        else
        {
            tGame.fLog("fConsumeInventoryItem - no item [" + defId + "] found in inventory when trying to consume");
            return false;
        }
    }

    /// <summary>
    /// Get how much of an item the player has
    /// </summary>
    public int fInventoryItemCount(string id)
    {
        // Looks up by string id and matches on the definition's server id; returns 0 when the item
        // is not held.
        tInventoryItemDef itemDef = tInventoryData.fGetItemDef(id);
        tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == itemDef.ServerId);
        if (_item != null)
        {
            return _item.count;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Get the players magic cap
    /// </summary>
    public int fMagicRefillCap()
    {
        // The refill cap equals how many magicExpansion items are held, so it is 0 when none are
        // held.
        return fInventoryItemCount("magicExpansion");
    }

    /// <summary>
    /// To be used when receiving deltas for items. 
    /// </summary>
    public void fProcessInventoryItemsDelta(Dictionary<string, int> inventoryItemsDelta)
    {
        // Applies count changes keyed by InventoryItemId, keeps the refillMagicFull count within
        // the cap and starts or stops its refill timer, then applies the expiry pass. Keys with
        // unknown definitions are skipped.
        tInventoryItemDef magicDef = tInventoryData.fGetItemDef("refillMagicFull");

        foreach (KeyValuePair<string, int> _itemPair in inventoryItemsDelta)
        {
            //Update inventory
            tInventoryItemDef def = tInventoryData.fGetItemDef(_itemPair.Key);
            if (def == null)
                continue;

            // Items are only touched when a live inventory exists; without one every key is
            // skipped.
            if (mGameState == null || mGameState.playerState == null || mGameState.playerState.inventory == null)
                continue;

            tItem _item = mGameState.playerState.inventory.FirstOrDefault(x => {
                if (x != null && def != null && x.definitionId == def.ServerId)
                    return true;
                return false;
            });
            if (_item != null)
            {
                // Spending a refill while at or above the cap starts the refill timer 30 minutes
                // ahead. For example, with cap 3, 3 held and a delta of -1, the timer is set and
                // the count becomes 2.
                if (_itemPair.Key == "refillMagicFull" && _item.count >= fMagicRefillCap() && _itemPair.Value < 0)
                {
                    fSetInventoryTimer(_itemPair.Key, fNowInTheFuture().Ticks);
                }

                // A change that would go negative is logged and the count is left unchanged rather
                // than clamped.
                if (_item.count + _itemPair.Value < 0)
                {
                    Debug.LogError("tGameClientPlayerData.fProcessInventoryItemsDelta - attempting to add subtract from item count and getting less than zero: [" + _itemPair.Key + "]");
                }
                else
                {
                    _item.count += _itemPair.Value;
                    if (_item.count < 0)
                        _item.count = 0;
                }
            }
            else if (_itemPair.Value > 0)
            {
                // Gaining the first magicExpansion raises the cap from 0, so the refill timer is
                // started.
                if (_itemPair.Key == "magicExpansion")
                {
                    fSetInventoryTimer("refillMagicFull", fNowInTheFuture().Ticks);
                }

                tItem newItem = new tItem
                {
                    definitionId = def.ServerId,
                    count = _itemPair.Value,
                    instanceValues = string.Empty
                };
                mGameState.playerState.inventory.Add(newItem);
                
            }
            else
            {
                // A missing item with a zero or negative delta is skipped entirely, including the
                // cap check below.
                continue;
            }

            // Check if cap needs expanding
            tItem capItem = mGameState.playerState.inventory.FirstOrDefault(x => x.definitionId == magicDef.ServerId);

            // Reaching the cap clamps the count and stops the timer, marked -1. For example, with
            // cap 3 and 2 held, +2 gives 4, which is clamped to 3.
            if (_itemPair.Key == "refillMagicFull" && capItem != null && capItem.count >= fMagicRefillCap())
            {
                capItem.count = fMagicRefillCap();
                fSetInventoryTimer(_itemPair.Key, -1);
            }
            else if (capItem != null && capItem.count < fMagicRefillCap() && fGetInventoryTimer("refillMagicFull") == -1)
            {
                // Below the cap with no running timer, a new refill timer is started 30 minutes
                // ahead; fGetInventoryTimer also returns -1 when no timer entry exists at all.
                fSetInventoryTimer("refillMagicFull", fNowInTheFuture().Ticks);
            }
        }

        // Runs on every call: each item whose expiry time has passed loses one count, never going
        // below zero.
        foreach (tItem _itemInstance in mGameState.playerState.inventory)
        {
            if (_itemInstance.expiresAt > 0)
            {
                DateTime expiresAt = new DateTime(_itemInstance.expiresAt, DateTimeKind.Utc);
                if (expiresAt < DateTime.UtcNow)
                {
                    _itemInstance.count = Mathf.Max(_itemInstance.count - 1, 0);
                }
            }
        }
    }
    #endregion

    #region Timers

    /// <summary>
    /// Only the live player state loses its timers.
    /// </summary>
    public void fClearTimers()
    {
        mGameState.playerState.timers = new List<tItemTimer>();
    }

    public List<tItemTimer> fInitialTimers()
    {
        return new List<tItemTimer>
        {
            new tItemTimer
            {
                // The spin timer starts 24 hours from now.
                definitionId = tInventoryData.fGetItemDef("spin").ServerId,
                startTime = fNextTokenTime().Ticks
            }            
        };
    }

    /// <summary>
    /// Returns the live list itself, so changes through it alter the player state.
    /// </summary>
    public List<tItemTimer> fInventoryTimers()
    {
        return mGameState.playerState.timers;
    }

    public long fGetInventoryTimerStart(string id)
    {
        tInventoryItemDef def = tInventoryData.fGetItemDef(id);
        tItemTimer _itemTimer = mGameState.playerState.timers.FirstOrDefault(x => x.definitionId == def.ServerId);

        // A missing timer and a stopped timer (-1) both report DateTime.MinValue ticks.
        if (_itemTimer == null || _itemTimer.startTime == -1)
        {
            return DateTime.MinValue.Ticks;
        }
        else
        {
            return _itemTimer.startTime;
        }
    }

    /// <summary>
    /// Get the time remaining in seconds before and inventory item timer completes
    /// </summary>
    public double fGetInventoryTimer(string id)
    {
        tInventoryItemDef def = tInventoryData.fGetItemDef(id);
        tItemTimer _itemTimer = mGameState.playerState.timers.FirstOrDefault(x => x.definitionId == def.ServerId);

        // Returns the seconds from now until the stored time, negative once it has passed, or -1
        // when the timer is stopped or missing.
        if (_itemTimer != null)
        {
            if (_itemTimer.startTime == -1)
                return -1;

            DateTime startTime = new DateTime(_itemTimer.startTime, DateTimeKind.Utc);
            // The stored value is a UTC tick count, and the subtraction is start minus now.
            TimeSpan secondsSinceStart = startTime - DateTime.UtcNow;

            return secondsSinceStart.TotalSeconds;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Finds the timer by the definition's server id and overwrites its time, or adds a new timer;
    /// -1 marks a stopped timer.
    /// </summary>
    public void fSetInventoryTimer(string id, long utcTimeStamp)
    {
        tInventoryItemDef def = tInventoryData.fGetItemDef(id);

        tItemTimer _itemTimer = mGameState.playerState.timers.FirstOrDefault(x => x.definitionId == def.ServerId);


        if (_itemTimer != null)
        {
            _itemTimer.startTime = utcTimeStamp;
        }
        else
        {
            _itemTimer = new tItemTimer
            {
                definitionId = def.ServerId,
                startTime = utcTimeStamp
            };
            mGameState.playerState.timers.Add(_itemTimer);
        }
    }

    /// <summary>
    /// Set the start time of a timer for a certain id 
    /// </summary>
    public void fSetInventoryTimer(long defId, long utcTimeStamp)
    {
        // Same as the string overload, but matches the definition id directly without a lookup.
        tItemTimer _itemTimer = mGameState.playerState.timers.FirstOrDefault(x => x.definitionId == defId);

        if (_itemTimer != null)
        {
            _itemTimer.startTime = utcTimeStamp;
        }
        else
        {
            _itemTimer = new tItemTimer
            {
                definitionId = defId,
                startTime = utcTimeStamp
            };
            mGameState.playerState.timers.Add(_itemTimer);
        }
    }

    #endregion

    #region Flags

    /// <summary>
    /// To be used for the LocalPlayerData flags (debugging)
    /// </summary>
    public Dictionary<string, bool> fFlagData()
    {
        // Dictionary.Add throws if two flags share a key; fSetFlag keeps keys unique.
        Dictionary<string, bool> ret = new Dictionary<string, bool>();
        foreach(tPlayerFlag pFlag in mGameState.playerState.flags)
        {
            ret.Add(pFlag.key, pFlag.value);
        }

        return ret;
    }

    public void fClearFlags()
    {
        mGameState.playerState.flags = new List<tPlayerFlag>();
    }

    /// <summary>
    /// Updates the first flag with this key, or appends a new one.
    /// </summary>
    public void fSetFlag(string flagName, bool val)
    {
        tPlayerFlag _flag = mGameState.playerState.flags.FirstOrDefault(x => x.key == flagName);

        if (_flag != null)
        {

            _flag.value = val;
        }
        else
        {
            _flag = new tPlayerFlag
            {
                key = flagName,
                value = val
            };

            mGameState.playerState.flags.Add(_flag);
        }
    }

    /// <summary>
    /// A flag that was never set reads as false.
    /// </summary>
    public bool fGetFlag(string flagName)
    {
        tPlayerFlag _flag = mGameState.playerState.flags.FirstOrDefault(x => x.key == flagName);

        if (_flag != null)
        {
            return _flag.value;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region Save/Load

    /// <summary>
    /// Deletes both local slot files for the current account; cloud saves are not touched.
    /// </summary>
    public void fDeleteSaveFiles()
    {
        fDeleteSaveFiles(mTitleAccountId);
    }

    private void fDeleteSaveFiles(long titleAccountId)
    {
        string filename = fGenerateFilename(mFileNames[0], titleAccountId);
        string path = fPathToFile(filename);

        if (File.Exists(path))
            File.Delete(path);

        filename = fGenerateFilename(mFileNames[1], titleAccountId);
        path = fPathToFile(filename);

        if (File.Exists(path))
            File.Delete(path);
    }

    public void fSave()
    {
        // Flips the slot, 0 to 1 or 1 to 0, and raises the count, so the newest file always has
        // the highest count. For example, slot 0 and count 5 write slot 1 with count 6.
        mGameState.currentSaveFileId = (mGameState.currentSaveFileId + 1) % 2;
        int fileId = mGameState.currentSaveFileId;

        mGameState.currentSaveCount = mGameState.currentSaveCount + 1;
        int saveCount = mGameState.currentSaveCount;

        fSaveDataToFile(fileId, saveCount);
    }

    /// <summary>
    /// Same slot and count handling as fSave, but first freezes a clone of the live state as the
    /// delta for a pending soft sync.
    /// </summary>
    public void fSaveForSync()
    {
        mGameState.currentSaveFileId = (mGameState.currentSaveFileId + 1) % 2;
        int fileId = mGameState.currentSaveFileId;

        mGameState.currentSaveCount = mGameState.currentSaveCount + 1;
        int saveCount = mGameState.currentSaveCount;

        // The clone is taken before writing, so the saved file already holds the snapshot that
        // fGetSoftSyncObject will diff.
        mGameState.deltaState = mGameState.playerState.fClone();

        fSaveDataToFile(fileId, saveCount);
    }

    /// <summary>
    /// Builds an upload of only the parts of the frozen delta that differ from the last server
    /// state; returns null when no sync is pending.
    /// </summary>
    public tSyncObject fGetSoftSyncObject(long titleAccountId)
    {
        if (mGameState.deltaState == null)
        {
            return null;
        }

        List<tLevelStat> _levelStats = new List<tLevelStat>();
        foreach (tLevelStat lvl in mGameState.deltaState.levelStats)
        {
            // A level is sent only when its score is higher than the server's, or when the server
            // has no stat for that index.
            tLevelStat _serverLevelStat = mGameState.serverState.levelStats.FirstOrDefault(x => x.index == lvl.index);
            if (_serverLevelStat != null)
            {
                if (_serverLevelStat.score < lvl.score)
                {
                    _levelStats.Add(lvl);
                }
            }
            else
            {
                _levelStats.Add(lvl);
            }
        }

        List<tPlayerFlag> _flags = new List<tPlayerFlag>();
        foreach (tPlayerFlag flag in mGameState.deltaState.flags)
        {
            tPlayerFlag _serverFlag = mGameState.serverState.flags.FirstOrDefault(x => x.key == flag.key);
            if (_serverFlag != null)
            {
                // Flags are sent when their value differs from the server's or the server lacks
                // the key.
                if (_serverFlag.value != flag.value)
                {
                    _flags.Add(flag);
                }
            }
            else
            {
                _flags.Add(flag);
            }
        }

        List<tItem> _items = new List<tItem>();
        foreach (tItem item in mGameState.deltaState.inventory)
        {
            tItem _serverItem = mGameState.serverState.inventory.FirstOrDefault(x => x.definitionId == item.definitionId);
            if (_serverItem != null)
            {
                // Items are sent when the count or instanceValues changed, or when the server
                // lacks the definition.
                if (_serverItem.count != item.count || _serverItem.instanceValues != item.instanceValues)
                {
                    _items.Add(item);
                }
            }
            else
            {
                _items.Add(item);
            }
        }

        List<tItemTimer> _timers = new List<tItemTimer>();
        foreach (tItemTimer timer in mGameState.deltaState.timers)
        {
            tItemTimer _serverTimer = mGameState.serverState.timers.FirstOrDefault(x => x.definitionId == timer.definitionId);
            if (_serverTimer != null)
            {
                // Timers are sent only when they start later than the server's copy, or are new.
                if (_serverTimer.startTime < timer.startTime)
                {
                    _timers.Add(timer);
                }
            }
            else
            {
                _timers.Add(timer);
            }
        }



        // The sync object holds the delta's own objects, not copies.
        tSyncObject retObj = new tSyncObject
        {
            titleAccountId = titleAccountId,
            progress = mGameState.deltaState.progress, // we always pass up all the unlocks if we are passing up more at all.
            levelStats = _levelStats,
            flags = _flags,
            inventory = _items,
            timers = _timers,
            currentSyncId = mGameState.currentSyncId
        };

        return retObj;
    }

    /// <summary>
    /// Sends the entire live state. The lists are the player state's own, so later edits show up in
    /// this object.
    /// </summary>
    public tSyncObject fGetHardSyncObject(long titleAccountId)
    {

        tSyncObject retObj = new tSyncObject
        {
            titleAccountId = titleAccountId,
            progress = mGameState.playerState.progress,
            levelStats = mGameState.playerState.levelStats,
            flags = mGameState.playerState.flags,
            inventory = mGameState.playerState.inventory,
            timers = mGameState.playerState.timers,
        };

        return retObj;
    }

    /// <summary>
    /// Takes the server's data as the truth for both the server and player states and drops any
    /// pending delta.
    /// </summary>
    public void fSetServerState(tSyncObject obj)
    {
        
        tSaveState _newState = new tSaveState
        {
            progress = obj.progress,
            levelStats = obj.levelStats,
            flags = obj.flags,
            inventory = obj.inventory,
            timers = obj.timers,
        };
        

        // Separate clones keep the server and player states from sharing lists with each other or
        // with the sync object.
        mGameState.serverState = _newState.fClone();
        mGameState.deltaState = null;
        mGameState.playerState = _newState.fClone();
        // The next sync will use the id the server returned plus one.
        mGameState.currentSyncId = obj.currentSyncId + 1;
    }

    /// <summary>
    /// Promotes the sent snapshot to the confirmed server state, advances the sync id and saves;
    /// this needs a prior fSaveForSync, since deltaState becomes the new server state.
    /// </summary>
    public void fSoftSyncSuccessful()
    {
        mGameState.serverState = mGameState.deltaState;
        mGameState.deltaState = null;
        fIncrementSyncId();
        fSave();
    }

    /// <summary>
    /// Returns the id after incrementing.
    /// </summary>
    public int fIncrementSyncId()
    {
        mGameState.currentSyncId++;
        return mGameState.currentSyncId;
    }

    public int fGetSyncId()
    {
        return mGameState.currentSyncId;
    }

    #endregion


    #region Content Manifest

    /// <summary>
    /// Stores the manifest and immediately rebuilds and hands the downloader's manifest to the
    /// package downloader.
    /// </summary>
    public void fSetManifest(tContentManifest manifest)
    {
        mGameState.manifest = manifest;

        tGame.Instance.PackageDownloader.fSetManifest(fGetDownloaderManifest());
    }

    public JalraRix.PackageDownloader.tManifest fGetDownloaderManifest()
    {
        JalraRix.PackageDownloader.tManifest ret = JalraRix.PackageDownloader.tManifest.fCreateEmpty();

        // Every asset bundle becomes one downloader entry; this throws if the manifest or any
        // asset's dependency list is null.
        foreach (tContentAsset asset in mGameState.manifest.assetBundles)
        {
            JalraRix.PackageDownloader.tManifest.sEntry _entry = new JalraRix.PackageDownloader.tManifest.sEntry
            {
                Id = asset.id,
                Name = asset.name,
                RelativeUrl = asset.url,
                Version = asset.version,
                Dependencies = asset.dependencies.ToArray(),
                CRC32 = asset.crC32
            };
            // Entries are keyed by asset name, so a later asset with the same name replaces an
            // earlier one.
            ret[asset.name] = _entry;

        }

        return ret;
    }


    #endregion

    #region Catalogs and Offers

    /// <summary>
    /// The catalogs are stored in the game state so they persist across saves, and are applied to
    /// the offer table at once.
    /// </summary>
    public void fSetCatalogs(List<tGameServer.tStoreCatalogResponseArgs.tServerCatalog> catalogs)
    {
        mGameState.catalogs = catalogs;

        fPatchOfferTable(catalogs);
    }

    /// <summary>
    /// Converts the catalogs to offers and patches the offer table; the constructor also calls this
    /// after loading a save.
    /// </summary>
    private void fPatchOfferTable(List<tGameServer.tStoreCatalogResponseArgs.tServerCatalog> catalogs)
    {
        tGame.Instance.OfferTable.fPatchOfferTable(tGameServer.tStoreCatalogResponseArgs.fConvertOffers(catalogs.ToArray()));
    }

    #endregion

    /// <summary>
    /// True between fSaveForSync and a successful soft sync or fSetServerState.
    /// </summary>
    public bool fDeltaStateSet()
    {
        return mGameState.deltaState != null;
    }

    /// <summary>
    /// Hashes the JSON form of the sync object with MD5 and returns the 16-byte digest as a
    /// 24-character Base64 string; a null object gives an empty string.
    /// </summary>
    public string fGetSyncHash(tSyncObject obj)
    {
        if (obj == null)
        {
            return string.Empty;
        }

        // The hash depends on the serializer's output, so two equal objects only match when they
        // serialize to the same text.
        string json = JSONSerializer.Serialize(obj);
        MD5 md5 = MD5.Create();
        byte[] checkum = md5.ComputeHash(Encoding.UTF8.GetBytes(json));
        string hash = Convert.ToBase64String(checkum);

        return hash;
    }

    /// <summary>
    /// Reports whether a save header was read successfully during construction.
    /// </summary>
    public bool fSaveFileFound()
    {
        return mSaveFileFound;
    }


    #region Private Functions

    /// <summary>
    /// Local saves sit directly under Unity's persistent data path.
    /// </summary>
    private string fPathToFile(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    /// <summary>
    /// Used for local and cloud saving
    /// </summary>
    private void fSaveDataToFile(int fileId, int saveCount)
    {
        Debug.Log("fSave()");

		string fileName = mFileNames[fileId];
		// The payload is the UTF-8 bytes of the Base64 text of the UTF-8 JSON; the loaders reverse
		// these steps in the same order.
		string json = JSONSerializer.Serialize(mGameState);
		byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
        json = Convert.ToBase64String(jsonBytes);        
        jsonBytes = Encoding.UTF8.GetBytes(json);        

        // Cloud saving is tried first; the local file is written every time regardless.
        if (mUsingCloudSaving)
        {
            fSaveDataToSaveGames(saveCount, fileName, jsonBytes);           
        }

        // save to local file as well.
        fSaveDataToLocal(saveCount, fileName, jsonBytes);        
    }

    /// <summary>
    /// Writes the same header and payload as the local file into a memory buffer and hands it to
    /// the saved-games helper under the extensionless name.
    /// </summary>
    private void fSaveDataToSaveGames(int saveCount, string fileName, byte[] jsonBytes)
    {
        Debug.Log("fSave to Save Games");

        int length = jsonBytes.Count();
        // The stored length is the full record size: three 4-byte ints plus the payload. A
        // 100-byte payload stores 112, which the loaders compare with the actual byte count.
        length += 12;     // the int size for the write count;
                            // the int itself specifying the length;
                            // and the int for this length int.

        int version = 1;
        string filenameWithoutExtension = fGenerateFilenameWithoutExtension(fileName, mTitleAccountId);
        // The helper receives a separately built buffer rather than the caller's array.
        byte[] jsonBytesClone = new byte[jsonBytes.Length];
        jsonBytes.CopyTo(jsonBytesClone, 0);

        try
        {
            using (MemoryStream m = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(m))
                {
                    writer.Write(version);
                    writer.Write(saveCount);
                    writer.Write(length);
                    writer.Write(jsonBytesClone);

                    // Taken inside the using block, before the writer and stream are disposed.
                    jsonBytesClone = m.ToArray();
                }
            }
            mSavedGamesHelper.fSaveDataToFile(filenameWithoutExtension, jsonBytesClone);
        }
        catch (SaveGamesException ex)
        {
            Debug.Log("Could not save to Google Save Games. Will instead save to local save files. Save Games error(s): " + ex.Message);
            // After a cloud error, all later saves in this session go to local files only.
            mUsingCloudSaving = false;
        }            
    }

    /// <summary>
    /// Record layout: version int (1), save count int, total length int, then the payload bytes.
    /// Any write error is logged and swallowed.
    /// </summary>
    private void fSaveDataToLocal(int saveCount, string fileName, byte[] jsonBytes)
    {
        Debug.Log("fSave to Local");

        int length = jsonBytes.Count();
        length += 12;     // the int size for the write count;
                            // the int itself specifying the length;
                            // and the int for this length int.

        int version = 1;
        string filename = fGenerateFilename(fileName, mTitleAccountId);

        try
        {
            string path = fPathToFile(filename);
            // File.Create overwrites any existing file for this slot.
            using (FileStream fs = File.Create(path))
            {
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(version);
                writer.Write(saveCount);
                writer.Write(length);
                writer.Write(jsonBytes);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("Failed to save local data: " + ex.Message);
        }
    }

    /// <summary>
    /// Starts with the cloud path, which falls back to local files on its own.
    /// </summary>
    private void fLoad(long titleAccountId)
    {
        CheckpointProfiler.ProfileCheckpoint("fLoad Begin");
        
        fLoadSaveGames(titleAccountId);        

        CheckpointProfiler.ProfileCheckpoint("fLoad End");
    }

    /// <summary>
    /// Chooses cloud or local data: with no cloud save, or a local file newer than the chosen cloud
    /// slot, it loads locally; otherwise it reads the cloud slot, trying the other slot if the
    /// first is unreadable.
    /// </summary>
    private void fLoadSaveGames(long titleAccountId)
    {
        try
        {
            Debug.Log("Cloud fLoad()");

            // choose the saved game based on latest save count.
            int fileId = mSavedGamesHelper.fGetLastSavedGameIndex(fGenerateFilenameWithoutExtension(mFileNames[0], titleAccountId),
                                                                    fGenerateFilenameWithoutExtension(mFileNames[1], titleAccountId));
            // -1 means neither cloud slot exists.
            if (fileId == -1)
            {
                Debug.Log("Neither file found.");    
                fLoadLocal(titleAccountId); // there were no files ... go to local.

                return;
            }

            // Built from the stored account id, which the constructor sets before loading, so
            // these names match the titleAccountId names.
            string localFileName0 = fPathToFile(fGenerateFilename(mFileNames[0], mTitleAccountId));
            string localFileName1 = fPathToFile(fGenerateFilename(mFileNames[1], mTitleAccountId));

            if (File.Exists(localFileName0) || File.Exists(localFileName1))
            {
                // local files exists
                DateTime? localFileWriteTime0 = null;
                DateTime? localFileWriteTime1 = null;

                if (File.Exists(localFileName0))
                {
                    localFileWriteTime0 = File.GetLastWriteTimeUtc(localFileName0);
                }

                if (File.Exists(localFileName1))
                {
                    localFileWriteTime1 = File.GetLastWriteTimeUtc(localFileName1);
                }

                if (localFileWriteTime0.HasValue || localFileWriteTime1.HasValue)
                {
                    // Picks the newer of the two local write times, using whichever exists when
                    // only one does; equal times pick slot 1.
                    DateTime localFileWriteTime = (localFileWriteTime0.HasValue && (!localFileWriteTime1.HasValue || (localFileWriteTime0.HasValue && localFileWriteTime1.HasValue && localFileWriteTime0.Value > localFileWriteTime1.Value))) ? localFileWriteTime0.Value : localFileWriteTime1.Value;

                    DateTime? saveGamesFileWriteTime = mSavedGamesHelper.fGetLastTimeSaved(fGenerateFilenameWithoutExtension(mFileNames[fileId], titleAccountId));
                    // Local wins when the cloud slot reports no save time or is older than the
                    // newest local file.
                    if (saveGamesFileWriteTime == null || localFileWriteTime > saveGamesFileWriteTime)
                    {
                        Debug.Log("Local storage (" + localFileWriteTime + ") more recent than synchronized storage(" + saveGamesFileWriteTime + "), loading from local save.");
                        fLoadLocal(titleAccountId); // the local data is more recent, load that one instead.

                        return;
                    }

                    // transfer data from save games to local
                    Debug.Log("SaveGames storage(" + saveGamesFileWriteTime + ") more recent than local storage(" + localFileWriteTime + "), loading from Savegames");
                }
            }
            else
            {
                Debug.Log("No local storage, either load from SaveGames or start a new save.");
            }

            string filename = fGenerateFilenameWithoutExtension(mFileNames[fileId], titleAccountId);
            if (!mSavedGamesHelper.fSaveDataExists(filename))
            {
                Debug.Log("Decided to load first file, file didn't exist");
                fLoadLocal(titleAccountId);
                return;
            }

            tGame.fLog(string.Format("Loading from file {0}", filename ));
            Debug.Log(string.Format("Loading from file {0}", filename));

            string realJson = null;

            bool needsFallback = false;
            // The cloud record has the same layout as the local file: version, save count, length,
            // payload.
            byte[] jsonBytes = mSavedGamesHelper.fLoadDataFromFile(filename);

            using (MemoryStream m = new MemoryStream(jsonBytes))
            {
                try
                {
                    BinaryReader reader = new BinaryReader(m);
                    reader.ReadInt32();
                    reader.ReadInt32();
                    // The version and save count are skipped; only the stored length is checked.
                    int length = reader.ReadInt32();

                    // A stored length that differs from the buffer size marks the record as
                    // damaged and sends the load to the other slot.
                    if (jsonBytes.Length == length)
                    {
                        // The payload size is the record size minus the 12 header bytes.
                        int jsonLength = length - 12;
                        byte[] realBytes = new byte[jsonLength];

                        reader.Read(realBytes, 0, jsonLength);
                        realJson = Encoding.UTF8.GetString(realBytes);

                        mSaveFileFound = true;
                    }
                    else
                    {
                        Debug.Log(string.Format("Byte data says length is   : {0}", length));
                        Debug.Log(string.Format("Actual byte[] length is : {0}", jsonBytes.Length));
                        needsFallback = true;
                    }
                }
                catch
                {
                    tGame.fLog("Hit first catch");
                    needsFallback = true;
                }
            }

            // The other slot is tried once; if it is missing, damaged or unreadable, loading moves
            // to the local files.
            if (needsFallback)
            {
                tGame.fLog("Trying to load other file.");
                // Flips 0 to 1 or 1 to 0.
                filename = fGenerateFilenameWithoutExtension(mFileNames[(fileId + 1) % 2], titleAccountId);
                if (!mSavedGamesHelper.fSaveDataExists(filename))
                {
                    tGame.fLog("Second file didn't exist.");
                    fLoadLocal(titleAccountId);
                    return;
                }

                byte[] fallbackBytes = mSavedGamesHelper.fLoadDataFromFile(filename);
                using (MemoryStream m = new MemoryStream(fallbackBytes))
                {
                    try
                    {
                        BinaryReader reader = new BinaryReader(m);
                        reader.ReadInt32();
                        reader.ReadInt32();
                        int length = reader.ReadInt32();

                        if (fallbackBytes.Length == length)
                        {
                            int jsonLength = length - 12;
                            byte[] realBytes = new byte[jsonLength];

                            reader.Read(realBytes, 0, jsonLength);
                            realJson = Encoding.UTF8.GetString(realBytes);
                            mSaveFileFound = true;
                        }
                        else
                        {
                            Debug.Log(string.Format("Byte data says length is   : {0}", length));
                            Debug.Log(string.Format("Actual byte[] length is : {0}", fallbackBytes.Length));
                            fLoadLocal(titleAccountId);
                            return;
                        }
                    }
                    catch
                    {
                        Debug.Log("Hit second catch, couldn't load either the first or second file.");
                        fLoadLocal(titleAccountId);
                        return;
                    }
                }
            }

            byte[] realJsonBytes;
            try
            {
                // A payload that is not valid Base64 clears the found flag and falls back to local
                // files.
                realJsonBytes = Convert.FromBase64String(realJson);
            }
            catch (FormatException)
            {
                mSaveFileFound = false;
                fLoadLocal(titleAccountId);
                return;
            }
            realJson = Encoding.UTF8.GetString(realJsonBytes);
            
            mGameState = JSONSerializer.Deserialize<tGameState>(realJson);
            // A successful cloud load turns cloud saving back on for later saves.
            mUsingCloudSaving = true;
        }
        catch (SaveGamesException ex)
        {
            // Any helper error disables cloud saving and loads from local files.
            mUsingCloudSaving = false;
            Debug.LogWarning("Could not load from Google Save Games. Now resorting to loading from local save files. Save Games error(s): " + ex.Message);
            fLoadLocal(titleAccountId);
        }
    }

    /// <summary>
    /// Reads the local slot with the higher save count, falling back to the other slot; on any
    /// failure mGameState is left as it was.
    /// </summary>
    private void fLoadLocal(long titleAccountId)
    {
        Debug.Log("Local fLoad()");

        // -1 means neither local slot exists or both headers are too short to read.
        int fileId = fGetLastSavedFileIndex();
        if (fileId == -1)
        {
            return;
        }

        string filename = fGenerateFilename(mFileNames[fileId], titleAccountId);
        string path = fPathToFile(filename);

        if (File.Exists(path) == false)
            return;

        Debug.Log(string.Format("Loading from file {0}", filename));

        string realJson = null;

        bool needsFallback = false;

        using (FileStream fs = File.OpenRead(path))
        {
            try
            {
                BinaryReader reader = new BinaryReader(fs);
                reader.ReadInt32();
                reader.ReadInt32();
                int length = reader.ReadInt32();

                // The header's length must equal the file size; otherwise the other slot is tried.
                if (fs.Length == length)
                {
                    int jsonLength = length - 12;
                    byte[] jsonBytes = new byte[jsonLength];

                    reader.Read(jsonBytes, 0, jsonLength);

                    realJson = Encoding.UTF8.GetString(jsonBytes);
                    // The decoded result is discarded; this only checks the Base64 so that a bad
                    // primary payload throws into the catch and falls back to the other slot.
                    Convert.FromBase64String(realJson);

                    mSaveFileFound = true;
                }
                else
                {
                    Debug.Log(string.Format("File says length is   : {0}", length));
                    Debug.Log(string.Format("Actual file length is : {0}", fs.Length));
                    needsFallback = true;
                }
            }
            catch
            {
                needsFallback = true;
            }
        }

        if (needsFallback)
        {
            // Flips 0 to 1 or 1 to 0.
            filename = fGenerateFilename(mFileNames[(fileId + 1) % 2], titleAccountId);
            Debug.Log(string.Format("Loading from other file {0}", filename));

            string fallbackPath = fPathToFile(filename);
            if (File.Exists(fallbackPath) == false)
                return;

            using (FileStream fs = File.OpenRead(fallbackPath))
            {
                try
                {
                    BinaryReader reader = new BinaryReader(fs);
                    reader.ReadInt32();
                    reader.ReadInt32();
                    int length = reader.ReadInt32();

                    if (fs.Length == length)
                    {
                        int jsonLength = length - 12;
                        byte[] jsonBytes = new byte[jsonLength];

                        reader.Read(jsonBytes, 0, jsonLength);

                        realJson = Encoding.UTF8.GetString(jsonBytes);

                        mSaveFileFound = true;
                    }
                    else
                    {
                        Debug.Log(string.Format("File says length is   : {0}", length));
                        Debug.Log(string.Format("Actual file length is : {0}", fs.Length));
                        // When the fallback slot is damaged as well, both local slot files are
                        // deleted and nothing is loaded.
                        fDeleteSaveFiles(mTitleAccountId);
                        return;
                    }
                }
                catch
                {
                    return;
                }
            }
        }

        byte[] realJsonBytes;
        try
        {
            // The fallback payload is first checked for valid Base64 here; failure clears the
            // found flag and leaves the state as it was.
            realJsonBytes = Convert.FromBase64String(realJson);
        }
        catch (FormatException)
        {
            mSaveFileFound = false;
            return;
        }
        realJson = Encoding.UTF8.GetString(realJsonBytes);

        mGameState = JSONSerializer.Deserialize<tGameState>(realJson);
    }

    /// <summary>
    /// Inserts the account id before the extension. For example, "LocalPlayerData0.txt" with
    /// account 42 gives "LocalPlayerData0_42.txt".
    /// </summary>
    private string fGenerateFilename(string filename, long accountId)
    {
        string[] sp = filename.Split('.');
        if (sp.Length > 2)
        {
            Debug.Log("fGenerateFilename - The filename passed in has more than one '.'");
        }

        // Only the first two dot-separated parts are used, so any further parts are dropped, and a
        // name without a dot throws here.
        filename = sp[0] + "_" + accountId + "." + sp[1];

        return filename;
    }

    /// <summary>
    /// The cloud name drops the extension: "LocalPlayerData0.txt" with account 42 gives
    /// "LocalPlayerData0_42".
    /// </summary>
    private string fGenerateFilenameWithoutExtension(string filename, long accountId)
    {
        string[] sp = filename.Split('.');
        if (sp.Length > 2)
        {
            Debug.Log("fGenerateFilename - The filename passed in has more than one '.'");
        }

        filename = sp[0] + "_" + accountId;

        return filename;
    }


    /// <summary>
    /// Compares the save counts in the two local headers and returns the slot with the higher one,
    /// or -1 when neither can be read.
    /// </summary>
    private int fGetLastSavedFileIndex()
    {
        int retVal;

        string localFileName0 = fPathToFile(fGenerateFilename(mFileNames[0], mTitleAccountId));
        string localFileName1 = fPathToFile(fGenerateFilename(mFileNames[1], mTitleAccountId));

        int count0 = fGetWriteCountForFile(localFileName0);
        int count1 = fGetWriteCountForFile(localFileName1);

        // need one of the files to exist.
        if (count0 < 0 && count1 < 0)
        {
            return -1;
        }

        if (count0 < 0)
        {
            retVal = 1;
        }
        else if (count1 < 0)
        {
            retVal = 0;
        }
        else
        {
            // Ties go to slot 0: with counts 6 and 6 the result is 0, while 5 and 6 give 1.
            if (count0 < count1)
            {
                retVal = 1;
            }
            else
            {
                retVal = 0;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Returns the second header int, the save count, or -1 when the file is missing or shorter
    /// than two ints.
    /// </summary>
    private int fGetWriteCountForFile(string filePath)
    {
        int count = 0;

        if (!File.Exists(filePath))
        {
            return -1;
        }

        using (FileStream fs = File.OpenRead(filePath))
        {
            try
            {
                BinaryReader reader = new BinaryReader(fs);
                reader.ReadInt32();
                // The first int is the format version and is skipped.
                count = reader.ReadInt32();
            }
            catch (EndOfStreamException)
            {
                return -1;
            }
        }

        return count;
    }
    #endregion

    #region Utility Functions

    /// <summary>
    /// 1800 seconds, so refill timers are set 30 minutes ahead in UTC.
    /// </summary>
    private DateTime fNowInTheFuture()
    {
        return DateTime.UtcNow + TimeSpan.FromSeconds(1800);
    }

    /// <summary>
    /// 86400 seconds, so the next token time is 24 hours ahead in UTC.
    /// </summary>
    private DateTime fNextTokenTime()
    {
        return DateTime.UtcNow + TimeSpan.FromSeconds(86400);
    }
    #endregion
    #region Load Defaults
    /// <summary>
    /// Loads the default manifest
    /// </summary>
    private tContentManifest fLoadDefaultManifest()
    {
        // Loads the bundled manifest text from Resources and parses it as JSON.
        TextAsset textAsset = Resources.Load(cDefaultManifestTablePath, typeof(TextAsset)) as TextAsset;
        if (textAsset == null)
        {
            tGame.fError("tGameClientPlayerData - failed to load TextAsset at [" + cDefaultManifestTablePath + "]");
            // A missing asset logs an error and gives a null manifest, which
            // fGetDownloaderManifest cannot use.
            return null;
        }

        tContentManifest ret = new tContentManifest();

        ret = JSONSerializer.Deserialize<tContentManifest>(textAsset.text);

        return ret;
    }

    #endregion

}
