/*
 * Holds a serializable reward of gems, full magic refills and per-boost counts, and grants it
 * through the static RewardPlayer, which hands each positive amount to the player's inventory as
 * an item id and a count. The fields are public and marked for Unity serialization, and the
 * properties read them directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812")]
[Serializable]
public class RewardData {
    [Serializable]
    public class BoostData {
        [SerializeField]
        public PlayerBoost _type;
        [SerializeField]
        public int _count = 0;

        public PlayerBoost BoostType {
            get {
                return _type;
            }
        }
        public int Count {
            get {
                return _count;
            }
        }
    }


    [SerializeField]
    public int _gems = 0;
    [SerializeField]
    public int _magicRefills = 0;
    [SerializeField]
    public List<BoostData> _boosts = new List<BoostData>();
    
    
    public int Gems {
        get { return _gems; }
        set { _gems = value; }
    }
    public int MagicRefills {
        get { return _magicRefills; }
        set { _magicRefills = value; }
    }
    public List<BoostData> Boosts {
        get { return _boosts; }
        set { _boosts = value; }
    }



    /// <summary>
    /// Returns without granting anything when the player, its state, the reward or the inventory is
    /// null, and any zero or negative amount adds nothing.
    /// </summary>
    public static void RewardPlayer(
        tPlayer player,
        RewardData rewardData) {

        Trace.tTrace.Log(Trace.eTrace.GemRewards, "RewardPlayer: BEGIN\n\tPlayer: {0}\n\tRewardData: {1}",
            player, rewardData);

        if (player == null ||
            player.PlayerState == null ||
            rewardData == null) {
            return;
        }
        
        tInventoryData inventory = player.PlayerState.Inventory;

        Trace.tTrace.Log(Trace.eTrace.GemRewards, "RewardPlayer: Inventory: {0}", inventory);
        
        if (inventory == null) {
            return;
        }
        
        if (rewardData.Gems > 0) {
            Trace.tTrace.Log(Trace.eTrace.GemRewards, "RewardPlayer: Giving {0} gems", (object)rewardData.Gems);
            // The cast to uint is only reached for positive counts, so 5 gems becomes 5u and a
            // negative value never wraps to a huge number.
            inventory.fAddItem("gem", (uint)rewardData.Gems);
        }
        
        if (rewardData.MagicRefills > 0) {
            inventory.fAddItem("refillMagicFull", (uint)rewardData.MagicRefills);
        }
        
        // Each boost with a positive count is added under the item id its type maps to, and
        // repeated entries of one type are added separately.
        foreach (BoostData boostData in rewardData.Boosts) {
            if (boostData.Count > 0) {
                inventory.fAddItem(boostData.BoostType.InventoryItemId(), (uint)boostData.Count);
            }
        }
    }
}
