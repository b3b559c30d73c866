using System;
using System.Collections.Generic;

/* EXAMPLE DATA TABLE ROW
  {
    "InventoryItemId": "com.example.inventory.boost.blue.01x",
    "InventoryCategoryId": "beeBabyBoosts",
    "LocalizationKeyName": "InventoryItem_BlueBeeBaby_Name",
    "LocalizationKeyDescription": "InventoryItem_BlueBeeBaby_Description",
    "SpriteName": "beeBabyBlue",
    "BuffType": "cBuff_BlueBeeBaye",
    "AbilityType": "None",
    "ServerId": 1
  }
*/

public class tInventoryItemTable
{
    #region CONSTS

    private const string cInventoryItemTablePath                = "Tables/InventoryItemTable";
    private const string cInventoryItemTable_InventoryItemId    = "InventoryItemId";
    private const string cInventoryItemTable_InventoryCategoryId= "InventoryCategoryId";
    private const string cInventoryItemTable_LocalizationKeyName= "LocalizationKeyName";
    private const string cInventoryItemTable_LocalizationKeyDescription = "LocalizationKeyDescription";
    private const string cInventoryItemTable_SpriteName         = "SpriteName";
    private const string cInventoryItemTable_BuffType           = "BuffType";
    private const string cInventoryItemTable_AbilityType        = "AbilityType";
    private const string cInventoryItemTable_ServerId           = "ServerId";

    #endregion

    private tDataTable mDataTable;
    private tInventoryItemDef[] mInventoryItemDefs;

    public tInventoryItemTable()
    {
        mDataTable = new tDataTable(cInventoryItemTablePath);
        mInventoryItemDefs = new tInventoryItemDef[mDataTable.RowCount];

        for (UInt32 row = 0; row < mDataTable.RowCount; ++row)
        {
            long serverId = -1;
            if (mDataTable[row].ContainsKey(cInventoryItemTable_ServerId))
            {
                serverId = (long)mDataTable[row][cInventoryItemTable_ServerId];
            }
            tInventoryItemDef newInventoryItem = new tInventoryItemDef((string)mDataTable[row][cInventoryItemTable_InventoryItemId],
                                                                       (string)mDataTable[row][cInventoryItemTable_InventoryCategoryId],
                                                                       (string)mDataTable[row][cInventoryItemTable_LocalizationKeyName],
                                                                       (string)mDataTable[row][cInventoryItemTable_LocalizationKeyDescription],
                                                                       (string)mDataTable[row][cInventoryItemTable_SpriteName],
                                                                        mDataTable.fTryParseEnum<tBuff.tBuffType>(row, cInventoryItemTable_BuffType),
                                                                        mDataTable.fTryParseEnum<tAbility.eType>(row, cInventoryItemTable_AbilityType),
                                                                       serverId);
            mInventoryItemDefs[row] = newInventoryItem;
        }
    }

    /// <summary>
    /// Gets the number of rows in the table.
    /// </summary>
    public UInt32 InventoryItemDefCount
    {
        get
        {
            return (UInt32)mInventoryItemDefs.Length; 
        }
    }

    /// <summary>
    /// Returns an InventoryItemDef at the given index
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public tInventoryItemDef fGetInventoryItem(UInt32 index)
    {
        if (index > (InventoryItemDefCount - 1))
            throw new IndexOutOfRangeException("tInventoryItemTable.fGetInventoryItem - index is out of range!");

        return mInventoryItemDefs[index];
    }

    /// <summary>
    /// Returns an InventoryItemDef which matches the given itemId.
    /// Returns null if no InventoryItemDef is found.
    /// </summary>
    public tInventoryItemDef fGetInventoryItem(string inventoryItemId)
    {
        tInventoryItemDef result = null;
        foreach (tInventoryItemDef item in mInventoryItemDefs)
        {
            if (item.InventoryItemId == inventoryItemId)
            {
                result = item;
                break;
            }
        }

        if (result == null)
        {
            tGame.fLog("tInventoryItemTable.fGetInventoryItem - no tInventoryItem with inventoryItemId [" +
                inventoryItemId + "] was found.");
        }
        return result;
    }

    /// <summary>
    /// Returns an InventoryItemDef which matches the given server id.
    /// Returns null if no InventoryItemDef is found.
    /// </summary>
    public tInventoryItemDef fGetInventoryItem(long serverId)
    {
        tInventoryItemDef result = null;
        foreach (tInventoryItemDef item in mInventoryItemDefs)
        {
            if (item.ServerId == serverId)
            {
                result = item;
                break;
            }
        }

        if (result == null)
        {
            tGame.fLog("tInventoryItemTable.fGetInventoryItem - no tInventoryItem with serverId [" +
                serverId + "] was found.");
        }
        return result;
    }

    /// <summary>
    /// Returns all of the InventoryItemDefs in the given InventoryCategory.
    /// Returns an empty array if there are no InventoryItemDefs in the category.
    /// </summary>
    public tInventoryItemDef[] fGetInventoryItems(string inventoryCategoryId)
    {
        List<tInventoryItemDef> results = new List<tInventoryItemDef>();
        foreach (tInventoryItemDef item in mInventoryItemDefs)
        {
            if (item.InventoryCategoryId == inventoryCategoryId)
            {
                results.Add(item);
            }
        }
        return results.ToArray();
    }
}

public class tInventoryItemDef
{
    public tInventoryItemDef()
        :this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, tBuff.tBuffType.cBuff_None, tAbility.eType.None, -1)
    {
    }

    public tInventoryItemDef(string inventoryItemId, string inventoryCategoryId, string localizationKeyName,
                               string localizationKeyDescription, string spriteName,
                               tBuff.tBuffType buffType, tAbility.eType abilityType, long serverId)
    {
        InventoryItemId = inventoryItemId;
        InventoryCategoryId = inventoryCategoryId;
        LocalizationKeyName = localizationKeyName;
        LocalizationKeyDescription = localizationKeyDescription;
        SpriteName = spriteName;
        BuffType = buffType;
        AbilityType = abilityType;
        ServerId = serverId;
    }

    /// <summary>
    /// Gets the string used by the GooglePlayAndroid/iTunes store to identify an InventoryItem.
    /// </summary>
    public string InventoryItemId
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the category that the InventoryItem belongs to.
    /// The InventoryCategory determines how it will be used within the game.
    /// E.G "beeBabyBoosts"
    /// </summary>
    public string InventoryCategoryId
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the string used to look up the localized name for the InventoryItem.
    /// </summary>
    public string LocalizationKeyName
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the string used to look up the localized description for the InventoryItem.
    /// </summary>
    public string LocalizationKeyDescription
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the name of the Sprite used to display the item in UI elements.
    /// </summary>
    public string SpriteName
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the type of buff given by this item. The name must match what is
    /// given in the tBuff::tBuffType enum.
    /// </summary>
    public tBuff.tBuffType BuffType
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the type of ability given by this item. The name must match what is
    /// given in the tAbility::eType enum.
    /// </summary>
    public tAbility.eType AbilityType
    {
        get;
        private set;
    }

    public long ServerId
    {
        get;
        private set;
    }
}
