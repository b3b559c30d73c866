using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data table that stores random console columns that
/// dont really fit in any other data structure.
/// </summary>
public class tMiscTable
{
    #region PrivateClasses

    /// <summary>
    /// The structure the remapped, ready to deserialize JSON file is stored within.
    /// </summary>
    private class tMiscTableData
    {
        /// <summary>
        /// A condition that:
        ///     1)  Unlocks the tutorial for a boost.
        ///     2)  Unlocks that boost for use down the road.
        ///     3)  Makes it so we dont show a tutorial unless this condition is met.
        /// </summary>
        public class tBoostUnlockCondition
        {
            public int ActId = 0;
            public int LevelId = 0;
            public string InventoryItemId = string.Empty;
            public string UnlockTutorialKey = string.Empty;

            /// <summary>
            ///     tLevelStats.tActId and tLevelId are 0 based.
            ///     The JSON file stores them 1 based.
            /// </summary>
            public tLevelStats.tActId RealActId { get { return (tLevelStats.tActId)(ActId - 1); } }
            public tLevelStats.tLevelId RealLevelId { get { return (tLevelStats.tLevelId)(LevelId - 1); } }

        };

        public tBoostUnlockCondition[] BoostUnlockConditions;
    }

    #endregion

    tMiscTableData mData = null;

    /// <summary>
    /// Parses a JSON foramtted TextAsset and initializes
    /// all of the directly related member variables.
    /// </summary>
    public tMiscTable(string path)
    {
        UnityEngine.TextAsset asset = UnityEngine.Resources.Load(path, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
        if (asset == null)
        {
            tGame.fError("tMiscTable - failed to load TextAsset at [" + path + "]");
            return;
        }

        mData = JSONSerializer.Deserialize<tMiscTableData>(asset.text);
    }

    #region BoostTutorialStuff

    /// <summary>
    /// Has the player met the requirements to start
    /// using this boost. Queries if the tutorial has been seen.
    /// </summary>
    public bool fBoostUnlocked(string boostInventoryItemId)
    {
        foreach (tMiscTableData.tBoostUnlockCondition cond in mData.BoostUnlockConditions)
        {
            if (boostInventoryItemId == cond.InventoryItemId)
            {
                return tGame.Instance.Player.fHasCompletedLevel(cond.RealActId, cond.RealLevelId);
            }
        }

        tGame.fLog("tMiscTable.fBoostUnlocked - failed to find boost id [" + boostInventoryItemId + "] in table.");
        return false;
    }

    /// <summary>
    /// Returns the boost that will be unlocked at the user
    /// beats the given level. Returns an empty string if no
    /// boost is unlocked.
    /// </summary>
    public string fGetBoostUnlockedAt(tLevelStats.tActId actId, tLevelStats.tLevelId levelId)
    {
        foreach (tMiscTableData.tBoostUnlockCondition cond in mData.BoostUnlockConditions)
        {
            if (cond.RealActId == actId && cond.RealLevelId == levelId)
            {
                return cond.InventoryItemId;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Has the player unlocked the power and is the tutorial for
    /// it not be shown.
    /// </summary>
    public bool fAnyBoostUnlocked(tLevelStats.tActId act, tLevelStats.tLevelId level)
    {
        foreach (tMiscTableData.tBoostUnlockCondition cond in mData.BoostUnlockConditions)
        {
            if (cond.RealActId == act && cond.RealLevelId == level)
            {
                return tGame.Instance.Player.fGetFlag(cond.UnlockTutorialKey) == false;
            }
        }
        return false;
    }

    /// <summary>
    /// Is there a boost who tutorial should be shown.
    /// </summary>
    public bool fNeedToShowThisBoostTutorial(out string inventoryItemId, out string tutorialId)
    {
        tPlayer player = tGame.Instance.Player;
        foreach (tMiscTableData.tBoostUnlockCondition cond in mData.BoostUnlockConditions)
        {
            if(player.fHasCompletedLevel(cond.RealActId, cond.RealLevelId) == false)
            {
                continue;
            }

            if (player.fGetFlag(cond.UnlockTutorialKey) == false)
            {
                inventoryItemId = cond.InventoryItemId;
                tutorialId = cond.UnlockTutorialKey;
                return true;
            }
        }

        inventoryItemId = null;
        tutorialId = null;
        return false;
    }

    /// <summary>
    /// Returns all of the boosts that the player would not be allowed to
    /// use at the current level.
    /// </summary>
    public List<string> fGetDisallowedBoosts()
    {
        tPlayer player = tGame.Instance.Player;
        List<string> results = new List<string>();

        foreach (tMiscTableData.tBoostUnlockCondition cond in mData.BoostUnlockConditions)
        {
            if (player.fHasCompletedLevel(cond.RealActId, cond.RealLevelId) == true)
            {
                continue;
            }

            results.Add(cond.InventoryItemId);
        }

        // magic refill can have a cap placed on it if
        // the player has not purchased one. If the cap
        // is reached it should be considered disallowed.
        if (player.PlayerState.Inventory.fSTORE_MagicRefillsCapped() == true)
        {
            results.Add("refillMagicFull");
        }

        return results;
    }
    #endregion
}
