/*
 * Picks a weighted random reward from data tables, following rows that point to subtables until a
 * row naming an inventory item and count is drawn. Each table path is read into tRewardNode lists
 * once and cached, and every lookup then drops rows whose item id is disallowed.
 * fGetSlotMachineReward is fGetReward on the fixed slot table path.
 */
using System.Collections.Generic;

public class tRewardTable
{
    private const string cSlotRewardTablePath = "Tables/RewardTable";

    private const string cRewardTable_Weight = "Weight";
    private const string cRewardTable_RewardSubtablePath = "RewardSubtablePath";
    private const string cRewardTable_InventoryItemId = "InventoryItemId";
    private const string cRewardTable_Count = "Count";

    /// <summary>
    /// Both caches are keyed by table path and filled together in fGetRewardNodes; a key present in
    /// only one is logged as an error.
    /// </summary>
    Dictionary<string/*table path */, tDataTable> mLoadedTables = new Dictionary<string/*table path */, tDataTable>();
    Dictionary<string/* table path */, List<tRewardNode>> mLoadedNodes = new Dictionary<string/* table path */, List<tRewardNode>>();

    public tRewardTable()
    {
    }

    /// <summary>
    /// Loops rather than recursing: a chosen row with a subtable path replaces the node list and
    /// the draw repeats. disallowedItems is applied at every level, so that list must not be null.
    /// </summary>
    public tReward fGetReward(string tablePath, List<string> disallowedItems)
    {
        List<tRewardNode> availableNodes = fGetRewardNodes(tablePath, disallowedItems);

        while (true)
        {
            // Get a list total
            int lNodeTotal = 0;
            foreach (var lNode in availableNodes)
            {
                lNodeTotal += (int)lNode.Weight;
            }

            // Reached when every row was filtered out or all weights are zero; returns the shared
            // empty reward instead of drawing.
            if (lNodeTotal <= 0)
            {
                tGame.fError("tRewardTable.fGetReward - weight total of entries in [" + tablePath + "] must be greater than zero! Returning empty reward...");
                return tReward.Empty;
            }

            // Randomize between 1 and the weight total
            int lNodeSelect = UnityEngine.Random.Range(1, lNodeTotal + 1);

            // Look through the nodes, subtracting their weights
            tRewardNode lSelectedNode = null;
            // Range's int upper bound is exclusive, so the draw runs from 1 to the total. Example:
            // weights 3, 5 and 2 give a total of 10; running totals 7, 2 and 0 pick the first row
            // for draws 8 to 10, the second for 3 to 7 and the third for 1 to 2, matching each
            // weight.
            foreach (var lNode in availableNodes)
            {
                lNodeTotal -= (int)lNode.Weight;

                if (lNodeTotal < lNodeSelect)
                {
                    // This is it!
                    lSelectedNode = lNode;
                    break;
                }
            }

            // When our value is more than our running node total, we exit
            // We have it!
            if (!string.IsNullOrEmpty(lSelectedNode.RewardSubtablePath))
            {
                // Only the chosen row's subtable is drawn from next, using its own weights.
                availableNodes = fGetRewardNodes(lSelectedNode.RewardSubtablePath, disallowedItems);
                continue;
            }
            return new tReward(lSelectedNode.InventoryItemId, lSelectedNode.Count);
        }
    }

    public tReward fGetSlotMachineReward(List<string> disallowedItems)
    {

        return fGetReward(cSlotRewardTablePath, disallowedItems);
    }

    /// <summary>
    /// Returns a fresh filtered list each call, leaving the cached node list for the path
    /// untouched.
    /// </summary>
    private List<tRewardNode> fGetRewardNodes(string rewardTablePath, List<string> disallowedItems)
    {
        tDataTable lRewardTable;
        List<tRewardNode> lTableEntries;

        bool lTableLoaded = mLoadedTables.ContainsKey(rewardTablePath);
        bool lNodesLoaded = mLoadedNodes.ContainsKey(rewardTablePath);

        if (lTableLoaded != lNodesLoaded)
        {
            UnityEngine.Debug.LogError("tRewardTable - Reward table has mismatche list and table status. [" + rewardTablePath + "]");
        }

        if (lTableLoaded && lNodesLoaded)
        {
            lRewardTable = mLoadedTables[rewardTablePath];
            lTableEntries = mLoadedNodes[rewardTablePath];
        }
        else
        {
            lRewardTable = new tDataTable(rewardTablePath);
            mLoadedTables.Add(rewardTablePath, lRewardTable);

            lTableEntries = new List<tRewardNode>();

            for (uint i = 0; i < lRewardTable.RowCount; i++)
            {
                tRewardNode lNode = new tRewardNode();
                // Cells are unboxed as long before narrowing to uint, so the weight and count
                // cells must hold boxed longs.
                lNode.Weight = (uint)(long)lRewardTable[i][cRewardTable_Weight];
                lNode.RewardSubtablePath = (string)lRewardTable[i][cRewardTable_RewardSubtablePath];
                lNode.InventoryItemId = (string)lRewardTable[i][cRewardTable_InventoryItemId];
                lNode.Count = (uint)(long)lRewardTable[i][cRewardTable_Count];

                lTableEntries.Add(lNode);
            }

            mLoadedNodes.Add(rewardTablePath, lTableEntries);
        }

        List<tRewardNode> availableNodes = new List<tRewardNode>();
        foreach (var node in lTableEntries)
        {
            if (disallowedItems.Contains(node.InventoryItemId))
            {
                continue;
            }

            availableNodes.Add(node);
        }

        return availableNodes;
    }
}

/// <summary>
/// One table row; the parameterless constructor gives weight 1, an empty subtable path and item id,
/// and count 0.
/// </summary>
public class tRewardNode
{
    private uint mWeight;
    private string mRewardSubtablePath;
    private string mInventoryItemId;
    private uint mCount;

    public tRewardNode() : this(1, string.Empty, string.Empty, 0)
    {
    }

    public tRewardNode(uint weight, string rewardSubtablePath, string inventoryItemId, uint count)
    {
        mWeight = weight;
        mRewardSubtablePath = rewardSubtablePath;
        mInventoryItemId = inventoryItemId;
        mCount = count;
    }

    public uint Weight
    {
        get { return mWeight; }
        set { mWeight = value; }
    }

    public string RewardSubtablePath
    {
        get { return mRewardSubtablePath; }
        set { mRewardSubtablePath = value; }
    }

    public string InventoryItemId
    {
        get { return mInventoryItemId; }
        set { mInventoryItemId = value; }
    }

    public uint Count
    {
        get { return mCount; }
        set { mCount = value; }
    }
}

/// <summary>
/// Item id and count produced by a draw; Empty has an empty id and zero count.
/// </summary>
public class tReward
{
    private string mInventoryItemId;
    private uint mCount;

    public tReward() : this(string.Empty, 0)
    {
    }

    public tReward(string inventoryItemId, uint count)
    {
        mInventoryItemId = inventoryItemId;
        mCount = count;
    }

    public static readonly tReward Empty = new tReward();

    public string InventoryItemId
    {
        get { return mInventoryItemId; }
        set { mInventoryItemId = value; }
    }

    public uint Count
    {
        get { return mCount; }
        set { mCount = value; }
    }
}
