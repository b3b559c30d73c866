/*
 * Keeps a player's item inventory and runs store purchases, working on the shared inventory
 * dictionary in tGame.Instance.GameServer.PlayerData, which is keyed by string item id; it holds
 * no item data of its own. Adds go through a cap on magic refills, consumes may spawn an ability
 * and raise an event, and sets overwrite counts with totals reported by the server. A purchase is
 * recorded in a FIFO queue before the server or billing call, and fOnPurchaseResponseHandler takes
 * the head of that queue when an answer arrives. It then checks the answer against that entry,
 * writes the results into the inventory and only then calls the caller's handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class tInventoryData
{
    // // *Critical literals that are littered through the code.
    // Events
    public const string cItemConsumedEvent = "itemConsumed";

    // Item Ids
    public const string cNothingId = "nothing";
    /// <summary>
    /// Dictionary key for the gem balance; gem purchases deduct from this entry and
    /// fAddItemNoNotify runs the achievement check when it grows.
    /// </summary>
    public const string cGemId = "gem";
    public const string cKeyId = "key";
    public const string cKeyRingId = "keyRing";
    public const string cMagicPartialId = "magicPickup";              // Partial item, crystal pickup
    /// <summary>
    /// The only item type fCapMagic limits, and the only one fConsumeItem skips while the
    /// infinite-magic item is held.
    /// </summary>
    public const string cMagicRefillId = "refillMagicFull";           // Full item
    /// <summary>
    /// When present, this entry's count is the refill cap in place of the default of 5 (see
    /// fSTORE_MagicRefillCap).
    /// </summary>
    public const string cMagicExpansionId = "magicExpansion";
    /// <summary>
    /// Used as the timer key for fSTORE_SecondsRemainingUntilSpinToken.
    /// </summary>
    public const string cSpinTokenId = "spin";

    // Abilities
    public const string cInfiniMagicItemId = "infiniteMagic";           // inventory item used to signify we have an infinite number of magic refills available
    /// <summary>
    /// Counts as held when its entry exists with a count of 1 or more.
    /// </summary>
    public const string cRoyalTreatmentId = "royalTreatment";

    // Boosts
    public const string cBoostGemMagnetId = "gemMagnet";
    public const string cBoostFireShieldId = "fireShield";
    public const string cBoostStarFinderId = "starFinder";
    /// <summary>
    /// Maps to PlayerBoost.NOT_YET_AVAILABLE_TruePath in fGetPlayerBoost.
    /// </summary>
    public const string cBoostTruePathId = "truepath";
    public const string cBoostEzTime = "ezTime";
    public const string cBoostSwiftGuide = "swiftGuide";

    // Upgrades
    public const string cUpgradeInfiniMagic = "Infini-Magic";
    public const string cUpgradeRoyalTreatment = "Permanent Active PowerUps";
    public const string cUpgradeRingOvercharge = "Double Magic";

    // Offers
    public const string cKeyRingGemsOfferId = "Key Ring - Gems";
    public const string cKeyRingSectionGemsOfferId = "Key Ring Section - Gems";       // For magicExpansion
    public const string cMagicOfferId = "Magic Refills";

    // Errors
    private const string cInsufficientGemsKey = "Store_Error_InsufficientGems";
    private const string cIncorrectArgTypeKey = "Store_Error_IncorrectArgType";
    private const string cMismatchedOfferKey = "Store_Error_MismatchedOffer";
    private const string cMismatchedBalanceKey = "Store_Error_MismatchedBalance";
    private const string cMismatchedInventoryKey = "Store_Error_MismatchedInventory";
    private const string cNullWaitingPurchase = "Store_Error_NullWaitingPurchase";
    private const string cPurchaseFailureKey = "Store_Error_PurchaseFailure";

    /// <summary>
    /// Set by fSetInventory on load and by the SelectedPrinceVersion property.
    /// </summary>
    private int mSelectedPrinceVersion;
    /// <summary>
    /// Purchases sent but not yet answered; each purchase response pairs with the head entry, so
    /// answers are matched in request order and fValidate checks the offer reference to catch a
    /// mismatch.
    /// </summary>
    private Queue<tPendingPurchase> mWaitingPurchase = new Queue<tPendingPurchase>();

    /// <summary>
    /// Loading through fSetInventory clears and rebuilds the shared PlayerData inventory and
    /// timers, so building an instance replaces what was there.
    /// </summary>
    public tInventoryData(int selectedPrince, System.Collections.Generic.Dictionary<string, tItem> items, List<tItemTimer> timers)
    {
        fSetInventory(selectedPrince, items, timers);
    }

    /// <summary>
    /// Looks up the definition by string id; the long overload below is how server item ids are
    /// turned back into string ids in the purchase handler.
    /// </summary>
    public static tInventoryItemDef fGetItemDef(string itemType)
    {
        return tGame.Instance.InventoryItemTable.fGetInventoryItem(itemType);
    }

    public static tInventoryItemDef fGetItemDef(long serverId)
    {
        return tGame.Instance.InventoryItemTable.fGetInventoryItem(serverId);
    }

    /// <summary>
    /// Unknown ids log an error and fall back to GemMagnet, so callers always get a valid enum
    /// value.
    /// </summary>
    public static PlayerBoost fGetPlayerBoost(string inventoryItemId)
    {
        switch (inventoryItemId)
        {
            case tInventoryData.cBoostGemMagnetId: return PlayerBoost.GemMagnet;
            case tInventoryData.cBoostFireShieldId: return PlayerBoost.FireShield;
            case tInventoryData.cBoostStarFinderId: return PlayerBoost.StarFinder;
            case tInventoryData.cBoostTruePathId: return PlayerBoost.NOT_YET_AVAILABLE_TruePath;
            case tInventoryData.cBoostEzTime: return PlayerBoost.EzTime;
            case tInventoryData.cBoostSwiftGuide: return PlayerBoost.SwiftGuide;
        }

        Debug.LogError("inventoryItemId [" + inventoryItemId + "] has no corresponding PlayerBoost. Returning GemMagnet as a default.");
        return PlayerBoost.GemMagnet;
    }

    public int SelectedPrinceVersion
    {
        get { return mSelectedPrinceVersion; }
        set { mSelectedPrinceVersion = value; }
    }

    public void fDestroy()
    {
        ;
    }

    /// <summary>
    /// Resets the inventory on the game server side; the local queue of pending purchases is left
    /// as is.
    /// </summary>
    public void fReset()
    {
        tGame.Instance.GameServer.fInventoryItemsReset();
    }

    public void fPrintInventory()
    {
        // Debug output inventory
        foreach (KeyValuePair<string, tItem> kvp in tGame.Instance.GameServer.PlayerData.fInventoryItems())
        {
            tGame.fLog(string.Format("def: {0}, count: {1}", kvp.Value.definitionId, kvp.Value.count));
        }
    }

    /// <summary>
    /// Returns the entry's instanceValues, or an empty string when the player holds none of this
    /// type.
    /// </summary>
    public string fGetItemInstanceValue(string itemType)
    {
        Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem item = null;
        if(inventoryItems.TryGetValue(itemType, out item))
        {
            return item.instanceValues;
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns 0 when no entry exists; otherwise the stored int count cast to uint.
    /// </summary>
    public uint fGetItemCount(string itemType)
    {
        const uint cNumItems = 0;

        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem item = null;
        if(inventoryItems.TryGetValue(itemType, out item))
        {
            return (uint) item.count;
        }

        return cNumItems;
    }

    /// <summary>
    /// One entry exists per item type key, so this returns that entry's id, or -1 when the type is
    /// absent.
    /// </summary>
    public long fGetAnInstanceId(string itemType)
    {
        const long cInstanceId = -1;

        var inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem item = null;
        if(inventoryItems.TryGetValue(itemType, out item))
        {
            return item.id;
        }

        return cInstanceId;
    }

    /// <summary>
    /// Trims an add so refills stop at the cap; other types pass through unchanged. Example: cap 5,
    /// held 3, adding 4 gives 7 &gt;= 5, so 5 - 3 = 2 are added; adding 1 gives 4 &lt; 5, so 1 is
    /// added; with 5 already held the result is 0 and callers return early.
    /// </summary>
    private uint fCapMagic(string itemType, uint numAdded)
    {
        if (itemType != cMagicRefillId) { return numAdded; }

        int numMagicRefillsCap = (int)fSTORE_MagicRefillCap();
        int numMagicRefillsNumber = (int)fSTORE_MagicRefillCount();
        int finalMagicRefillNumber = numMagicRefillsNumber + (int)numAdded;

        if (finalMagicRefillNumber >= numMagicRefillsCap)
        {
            int spaceLeftToFill = numMagicRefillsCap - numMagicRefillsNumber;
            return (uint)spaceLeftToFill;
        }
        else { return numAdded; }
    }

    /// <summary>
    /// Adds a gem straight through PlayerData instead of going through fAddItemNoNotify: an
    /// existing entry is bumped by 1 via its server id, otherwise a new entry with count 1 is
    /// created.
    /// </summary>
    public void fAddOneGem()
    {
        tInventoryItemDef gemDef = tGame.Instance.InventoryItemTable.fGetInventoryItem(cGemId);
        // Without a gem definition no server id is known, so nothing is added.
        if(gemDef == null)
        {
            tGame.fError("tInventoryData - no gem definition.");
            return;
        }

        var inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem item;
        if(inventoryItems.TryGetValue(cGemId, out item))
        {
            tGame.Instance.GameServer.PlayerData.fUpdateInventoryItem(gemDef.ServerId, 1);
        }
        else
        {
            item = new tItem {
                definitionId = gemDef.ServerId,
                count = 1,
                instanceValues = string.Empty
            };
            tGame.Instance.GameServer.PlayerData.fSetInventoryItem(item);
        }
    }

    /// <summary>
    /// Caps first, then returns quietly on 0 so a full refill stock doesn't reach the zero-add
    /// warning in fAddItemNoNotify.
    /// </summary>
    public void fAddItem(string itemType, uint numAdded)
    {
        numAdded = fCapMagic(itemType, numAdded);

        if (numAdded == 0) { return; }
        fAddItemNoNotify(itemType, numAdded, 0L);
    }

    /// <summary>
    /// Same as above, but the added items carry the given instance value.
    /// </summary>
    public void fAddItem(string itemType, uint numAdded, string instanceValue)
    {
        numAdded = fCapMagic(itemType, numAdded);

        if(numAdded == 0) { return; }
        fAddItemNoNotify(itemType, numAdded, 0L, instanceValue);
    }

    /// <summary>
    /// Follows the same cap-then-add path as fAddItem.
    /// </summary>
    public void fAwardItem(string itemType, uint numAwarded, string source, long id)
    {
        numAwarded = fCapMagic(itemType, numAwarded);

        if (numAwarded == 0) { return; }

        fAddItemNoNotify(itemType, numAwarded, 0L);
    }

    /// <summary>
    /// The cap is applied before anything is consumed, so with refills already at the cap the whole
    /// exchange is skipped and the payment item is kept. Consuming before adding means a failed
    /// consume leaves both counts unchanged.
    /// </summary>
    public void fExchangeItem(string consumedItemType, uint numConsumed, string receivedItemType, uint numReceived)
    {
        numReceived = fCapMagic(receivedItemType, numReceived);

        if (numReceived == 0) { return; }

        if(fConsumeItemNoNotify(consumedItemType, numConsumed) == false)
        {
            tGame.fError("tInventoryData.fExchangeItem - not enough of item [" + consumedItemType + "].");
            return;
        }

        fAddItemNoNotify(receivedItemType, numReceived, 0L);
    }

    public void fConsumeItem(string itemType)
    {
        fConsumeItem(itemType, 1, string.Empty);
    }

    /// <summary>
    /// Order: the ability is spawned on the prince, then the count drops, then the consumed event
    /// fires, and the event fires only for items with a buff type.
    /// </summary>
    public void fConsumeItem(string itemType, uint quantity, string instanceValue)
    {
        // With infinite magic held, refill counts never decrease and no ability or event is
        // produced.
        if (itemType == cMagicRefillId && fSTORE_InfiniteMagicPresent())
        {
            return;
        }

        tInventoryItemDef itemDef = fGetItemDef(itemType);
        if (itemDef.AbilityType != tAbility.eType.None)
        {
            tAbility.fCreateAbility(itemDef.AbilityType, tGame.Instance.Prince.gameObject);
        }

        fConsumeItemNoNotify(itemType, quantity);

        if(itemDef.BuffType != tBuff.tBuffType.cBuff_None)
        {
            // Listeners receive the item definition and a null GameObject.
            nMessenger.tMessenger<tInventoryItemDef, GameObject>.fInvoke(cItemConsumedEvent, itemDef, null);
        }
    }

    /// <summary>
    /// Passes the current count; with a count of 0 the consume step itself returns without changing
    /// anything.
    /// </summary>
    public void fConsumeAllItems(string itemType, string instanceValue)
    {
        fConsumeItem(itemType, fGetItemCount(itemType), instanceValue);
    }

    public List<iOffer> fSTORE_GetOffersByType(string categoryId)
    {
        return tGame.Instance.OfferTable.fGetOfferListByCategory(categoryId);
    }

    public static iOffer fSTORE_GetOffer(string offerId)
    {
        return tGame.Instance.OfferTable.fFindOffer(offerId);
    }

    public List<iOffer> fSTORE_GetOffersByLevel(tLevelStats.tActId act, tLevelStats.tLevelId level)
    {
        // Offers come from the boost id list of the current scene's stats.
        return tGame.Instance.OfferTable.fGetOfferListByIds(tGame.Instance.CurrentSceneStats.Boosts);
    }

    public List<iOffer> fSTORE_GetFeaturedOffers()
    {
        return tGame.Instance.OfferTable.fGetFeaturedOfferList();
    }

    /// <summary>
    /// Resolves the offer first; a missing id is logged and yields null.
    /// </summary>
    public tInventoryItemDef fSTORE_GetItemDefFromOffer(string offerId)
    {
        iOffer offerData = tGame.Instance.OfferTable.fFindOffer(offerId);
        if (offerData == null)
        {
            tGame.fError("fSTORE_PurchaseOffer - missing offer id [" + offerId + "]");
            return null;
        }
        return fSTORE_GetItemDefFromOffer(offerData);
    }

    public tInventoryItemDef fSTORE_GetItemDefFromOffer(iOffer offer)
    {
        return fGetItemDef(offer.InventoryItemId);
    }

    /// <summary>
    /// A negative GemCost marks an offer without a gem price (cash offers use -1, see
    /// fSTORE_PurchaseOffer); such offers return 0 after an error log.
    /// </summary>
    public static uint fSTORE_GetGemCost(iOffer offer)
    {
        if(offer.GemCost < 0)
        {
            tGame.fError("tInventoryData.fSTORE_GetGemCost - Offer [" + offer.OfferId + "] does not have a gem cost.");
            return 0U;
        }

        return (uint)offer.GemCost;
    }

    // Imports for store
    public bool fSTORE_RoyalTreatmentPresent()
    {
        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem royaltyItem;
        if(!inventoryItems.TryGetValue(tInventoryData.cRoyalTreatmentId, out royaltyItem))
        {
            return false;
        }

        return royaltyItem.count >= 1;
    }

    public bool fSTORE_InfiniteMagicPresent()
    {
        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem infiniItem;
        if(!inventoryItems.TryGetValue(tInventoryData.cInfiniMagicItemId, out infiniItem))
        {
            return false;
        }

        return infiniItem.count >= 1;
    }

    // Imports for key ring offers
    public uint fSTORE_GemCount()
    {
        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem gemsItem;
        if(!inventoryItems.TryGetValue(tInventoryData.cGemId, out gemsItem))
        {
            return 0U;
        }

        return (uint)gemsItem.count;
    }

    // Imports for magic offers
    public uint fSTORE_MagicRefillCount()
    {
        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem magicItem;
        if(!inventoryItems.TryGetValue(tInventoryData.cMagicRefillId, out magicItem))
        {
            return 0U;
        }

        return (uint)magicItem.count;
    }

    /// <summary>
    /// An existing expansion entry replaces the default of 5 outright, without adding to it.
    /// Example: an expansion count of 8 gives a cap of 8, and an expansion entry with a count of 0
    /// gives a cap of 0.
    /// </summary>
    public uint fSTORE_MagicRefillCap()
    {
        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        const uint cDefaultRefillCap = 5U;
        tItem extraRefillItem = null;
        if(inventoryItems.TryGetValue(tInventoryData.cMagicExpansionId, out extraRefillItem))
        {
            return (uint)extraRefillItem.count;
        }

        return cDefaultRefillCap;
    }

    /// <summary>
    /// Example: 5 refills held with a cap of 5 counts as capped.
    /// </summary>
    public bool fSTORE_MagicRefillsCapped()
    {
        return fSTORE_MagicRefillCount() >= fSTORE_MagicRefillCap();
    }

    /// <summary>
    /// Timers are keyed by item id in PlayerData; the returned value is whatever fGetInventoryTimer
    /// reports for the refill key.
    /// </summary>
    public double fSTORE_SecondsRemainingUntilMagicRefill()
    {
        return tGame.Instance.GameServer.PlayerData.fGetInventoryTimer(tInventoryData.cMagicRefillId);
    }

    public double fSTORE_SecondsRemainingUntilSpinToken()
    {
        return tGame.Instance.GameServer.PlayerData.fGetInventoryTimer(tInventoryData.cSpinTokenId);
    }

    /// <summary>
    /// Only a GemCost of exactly -1 goes to the cash path; every other value, including other
    /// negatives, takes the gem path, which casts GemCost to uint.
    /// </summary>
    public void fSTORE_PurchaseOffer(iOffer selectedOffer, Action<tGameServer.tPurchaseResponseArgs> handler)
    {
        if (selectedOffer.GemCost != -1)
        {
            fSTORE_PurchaseOfferWithGems(selectedOffer, handler);
        }
        else
        {
            fSTORE_PurchaseOfferWithCash(selectedOffer, handler);
        }
    }

    /// <summary>
    /// When the offer id is unknown, the error is logged and the handler is never called.
    /// </summary>
    public void fSTORE_PurchaseOffer(string offerId, Action<tGameServer.tPurchaseResponseArgs> handler)
    {
        iOffer offerData = tGame.Instance.OfferTable.fFindOffer(offerId);
        if(offerData == null)
        {
            tGame.fError("fSTORE_PurchaseOffer - missing offer id [" + offerId + "]");
            return;
        }

        fSTORE_PurchaseOffer(offerData, handler);
    }

    public void fSTORE_PurchaseOfferWithGems(iOffer selectedOffer, Action<tGameServer.tPurchaseResponseArgs> handler)
    {
        // 0) The server charges its synced save: bring it what changed since the last sync.
        tGame.Instance.GameServer.fSoftSyncGameSave();

        // 1) Deduct the gems from the inventory state locally, due to latency we don't want to transact
        // over the network to reduce the cost of a endless loop failure being too high.
        //
        // Note, we have to do this ASAP because some game mechanics UI update offer based on
        // gems result (example: key ring) IE: we can't wait for the balance to be acked.
        if (!fSTORE_DeductGemsLocal((uint)selectedOffer.GemCost))
        {
            // New gem total would go negative!
            tGame.fLog("Too few gems! It costs [" + ((uint)selectedOffer.GemCost).ToString() + "], you have [" + fSTORE_GemCount().ToString() + "]");

            // On insufficient gems the handler is called right away with a failed response and no
            // items; nothing is queued and the server is not contacted.
            tGameServer.tPurchaseResponseArgs errorResponse = new tGameServer.tPurchaseResponseArgs(null, selectedOffer);
            errorResponse.fSetFailed(cInsufficientGemsKey);
            handler(errorResponse);
            return;
        }

        // GemResult is the gem count after the local deduction, which fValidate compares with the
        // server's total. Example: 50 gems and a cost of 20 store 30.
        mWaitingPurchase.Enqueue(new tPendingPurchase(handler, selectedOffer, fSTORE_GemCount()));

        // 2) The actual purchase
        tGame.Instance.GameServer.fPurchaseOfferWithGems(selectedOffer, fOnPurchaseResponseHandler);
    }

    /// <summary>
    /// No gems are deducted here. The pending entry records the current gem count, and the
    /// Billing.Purchase callback ignores its error argument, builds a response carrying
    /// cPurchaseFailureKey and routes it into the shared handler, which dequeues the entry.
    /// </summary>
    public void fSTORE_PurchaseOfferWithCash(iOffer selectedOffer, Action<tGameServer.tPurchaseResponseArgs> handler)
    {
        mWaitingPurchase.Enqueue(new tPendingPurchase(handler, selectedOffer, fSTORE_GemCount()));
        Billing.Purchase(selectedOffer.IapId, error => fOnPurchaseResponseHandler(new tGameServer.tPurchaseResponseArgs(cPurchaseFailureKey, selectedOffer)));
    }

    /// <summary>
    /// Example: an offer with an empty OfferSpriteName uses the item definition's SpriteName.
    /// </summary>
    public string fSTORE_GetOfferSpriteName(iOffer offer)
    {
        // Use offer's sprite name override if present, otherwise base on inventory item sprite
        if(!string.IsNullOrEmpty(offer.OfferSpriteName))
        {
            return offer.OfferSpriteName;
        }

        tInventoryItemDef invItem = tGame.Instance.InventoryItemTable.fGetInventoryItem(offer.InventoryItemId);
        return invItem.SpriteName;
    }

    /// <summary>
    /// A CountCap of 0 means no cap. Otherwise the offer is capped once the held count reaches the
    /// cap; for example, a cap of 1 with 1 held counts as capped.
    /// </summary>
    public bool fSTORE_IsOfferCapped(iOffer offer)
    {
        if(offer.CountCap == 0)
        {
            return false;
        }

        return fGetItemCount(offer.InventoryItemId) >= offer.CountCap;
    }

    /// <summary>
    /// Localizes the offer's own name key when set, otherwise the item definition's name key.
    /// </summary>
    public string fSTORE_GetLocalizedOfferName(iOffer offer)
    {
        // Use offer's name override if present, otherwise base on inventory item name
        if(!string.IsNullOrEmpty(offer.OfferNameKey))
        {
            return Localization.Localize(offer.OfferNameKey);
        }

        tInventoryItemDef invItem = tGame.Instance.InventoryItemTable.fGetInventoryItem(offer.InventoryItemId);
        return Localization.Localize(invItem.LocalizationKeyName);
    }

    /// <summary>
    /// Same fallback as the name: the offer's description key first, then the item's.
    /// </summary>
    public string fSTORE_GetLocalizedOfferDesc(iOffer offer)
    {
        // Use offer's desc override if present, otherwise base on inventory item desc
        if (!string.IsNullOrEmpty(offer.OfferDescKey))
        {
            return Localization.Localize(offer.OfferDescKey);
        }

        tInventoryItemDef invItem = tGame.Instance.InventoryItemTable.fGetInventoryItem(offer.InventoryItemId);
        return Localization.Localize(invItem.LocalizationKeyDescription);
    }

    /// <summary>
    /// CashCost is already a display string and is returned as given.
    /// </summary>
    public string fSTORE_GetLocalizedCashCost(iOffer offer)
    {
        return offer.CashCost;
    }

    /// <summary>
    /// Offers are compared by reference, not by value. On a mismatch the response is marked failed,
    /// and this happens before the handler's success check.
    /// </summary>
    private void fValidate(tGameServer.tPurchaseResponseArgs responseArgs, tPendingPurchase pendingPurchase)
    {
        if (!object.ReferenceEquals(pendingPurchase.AttemptedOffer, responseArgs.Offer))
        {
            tGame.fError("tInventoryData.fOnPurchaseResponseHandler - attempted offer differs from the responding purchase's offer.");
            responseArgs.fSetFailed(cMismatchedOfferKey);
            return;
        }

        // Gems are only checked for virtual purchases ('store' not 'shoppe'). Others can be skipped for now.
        if (responseArgs.Offer.IsVirtual)
        {
            // A gem difference only warns and never fails the purchase. Because ExpectedGemTotal
            // is nullable, a response without a gem total also counts as different and warns.
            if (pendingPurchase.GemResult != responseArgs.ExpectedGemTotal)
            {
                tGame.fWarning("tInventoryData.fOnPurchaseResponseHandler - expected gems differs from actual gems.");
            }
        }
    }

    private void fOnPurchaseResponseHandler(tGameServer.tResponseArgs args)
    {
        // Events for this function:
        // 1) Item gotten
        // 2) New gem count (balance)
        // 3) Success/Fail
        // 4) Error string (if any)
        // 5) Testing offer attempted against purchase response's offer (to check that we actually got
        // the correct purchase)

        // Check and clean response
        tGameServer.tPurchaseResponseArgs responseArgs = args as tGameServer.tPurchaseResponseArgs;
        // Responses of any other type are sent to the error dialog, and the queue is left
        // untouched.
        if (responseArgs == null)
        {
            tGame.fError("tInventoryData.fOnPurchaseResponseHandler - response was not a tGameServer.tPurchaseResponseArgs! Exiting...");
            tErrorDialog.fCheckIfSucceeded(args, false);
            return;
        }

        // A cancelled response returns before the queue is touched, so its pending entry stays at
        // the head and the caller's handler is not called.
        if (responseArgs.Cancelled) { return; }

        // Check purchase
        var waitingPurchase = (mWaitingPurchase.Count == 0) ? null : mWaitingPurchase.Peek();

        if (waitingPurchase != null)
        {
            mWaitingPurchase.Dequeue();
        }

        // Validate
        if (waitingPurchase != null)
        {
            fValidate(responseArgs, waitingPurchase);
        }

        // Give item
        if (!tErrorDialog.fCheckIfSucceeded(args, true))
        {
			return;
        }

        // The server's total overwrites the locally deducted gem count instead of adding to it.
        if (responseArgs.ExpectedGemTotal.HasValue)
        {
            fSetItemNoNotify(cGemId, (uint)responseArgs.ExpectedGemTotal.Value, null);
        }

        // Each returned item sets an absolute count; its server definition id is mapped back to
        // the string key through the long overload of fGetItemDef.
        if (responseArgs.Items != null)
        {
            // New system. These should eventually replace the reliance on Offer.
            foreach (var item in responseArgs.Items)
            {
                tInventoryItemDef itemDef = fGetItemDef(item.definitionId);
                fSetItemNoNotify(itemDef.InventoryItemId, (uint)item.count, item.instanceId);
            }
        }
        else {
            // current api is out. Fallback
            if (responseArgs.ExpectedGemTotal == null)
            {
                if (tGameData.Server == tGameData.eServer.Development)
                {
                    if (!string.IsNullOrEmpty(responseArgs.Offer.InventoryItemId))
                    {
                        fAddItemNoNotify(responseArgs.Offer.InventoryItemId, responseArgs.Offer.Count, null);
                    }
                }
                else
                {
                    tGame.fWarning("tInventoryData.fOnPurchaseResponseHandler - response was empty, failed to get an item for this purchase.");
                }
            }
        }

        // Runs last, so the caller's handler already sees the updated counts.
        if (waitingPurchase != null && waitingPurchase.ResponseToSendFromStore != null)
        {
            waitingPurchase.ResponseToSendFromStore(responseArgs);
        }
    }

    /// <summary>
    /// Example: holding 15 gems with a cost of 20 returns false and changes nothing; holding 50
    /// applies a delta of -20 through fProcessInventoryItemsDelta.
    /// </summary>
    private bool fSTORE_DeductGemsLocal(uint gemCost)
    {

        System.Collections.Generic.Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem gemItem = null;
        if(inventoryItems.TryGetValue(tInventoryData.cGemId, out gemItem) == false)
        {
            return false;
        }

        if(gemItem.count < gemCost)
        {
            return false;
        }

        // Use direct method to update the dictionary (no gem notification message)
		Dictionary<string, int> inventoryDelta = new Dictionary<string, int> { 
			{cGemId, (int)gemCost * -1}
		};
        tGame.Instance.GameServer.PlayerData.fProcessInventoryItemsDelta(inventoryDelta);
        return true;
    }

    // Do it will no event notification messages
    private void fAddItemNoNotify(string itemType, uint numAdded, long? instanceId)
    {
        // Adds with no instance value and no expiry.
        fAddItemNoNotify(itemType, numAdded, instanceId, string.Empty);
    }

    /// <summary>
    /// An existing entry is increased through its server id. Otherwise a new entry is built from
    /// the item definition, and a type with no definition is dropped silently. Adding 0 only warns
    /// and still goes ahead. A null instanceId is stored as 0.
    /// </summary>
    private void fAddItemNoNotify(string itemType, uint numAdded, long? instanceId, string instanceValue, long expiresAt = 0)
    {
        if(numAdded == 0)
        {
            tGame.fWarning("tInventoryData.fAddItemNoNotify - Adding no items of type [" + itemType + "]");
        }

        Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem item;
        if(inventoryItems.TryGetValue(itemType, out item))
        {
            tGame.Instance.GameServer.PlayerData.fAddInventoryItem(item.definitionId, (int)numAdded, instanceId, instanceValue, expiresAt);
        } else {
            tInventoryItemDef invItem = tGame.Instance.InventoryItemTable.fGetInventoryItem(itemType);
            if(invItem == null)
            {
                return;
            }
            item = new tItem {
                definitionId = invItem.ServerId,
                count = (int)numAdded,
                id = (instanceId== null) ? 0L : (long)instanceId,
                instanceValues = instanceValue,
                expiresAt = expiresAt
            };
            tGame.Instance.GameServer.PlayerData.fSetInventoryItem(item);
        }

        // The check runs after every gem add through this path, including loads, so it reports
        // again each time the total is at or above 10000.
        if (itemType == tInventoryData.cGemId)
        {
            uint gems = fSTORE_GemCount();
            // 10000 gems achievement
            if(gems >= 10000)
            {
                tGameCenter.fReportAchievement("YOUR_ACHIEVEMENT_ID");
            }
        }
    }

    /// <summary>
    /// Returns false for a quantity of 0 or too few held; otherwise returns the result of
    /// PlayerData's consume for the entry's server id.
    /// </summary>
    private bool fConsumeItemNoNotify(string itemType, uint quantity)
    {
        if(quantity == 0)
        {
            return false; // no exist, so none were consumed.
        }

        if(fGetItemCount(itemType) < quantity)
        {
            tGame.fError("tInventoryData.fConsumeItemNoNotify - there are no [" + itemType.ToString() + "] in stock to consume!");
            return false;
        }

        Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tItem item;
        if(inventoryItems.TryGetValue(itemType, out item))
        {
            return tGame.Instance.GameServer.PlayerData.fConsumeInventoryItem(item.definitionId, (int)quantity);
        }
        return false; // none exist to consume
    }

    /// <summary>
    /// Writes an absolute count. An existing entry is updated by server id and instance id (0 when
    /// null); otherwise a new entry is created; a type with no definition is ignored.
    /// </summary>
    private void fSetItemNoNotify(string itemType, uint quantity, long? instanceId)
    {
        Dictionary<string, tItem> inventoryItems = tGame.Instance.GameServer.PlayerData.fInventoryItems();
        tInventoryItemDef invItem = fGetItemDef(itemType);
        if(invItem == null)
        {
            return;
        }

        tItem item;
        if(inventoryItems.TryGetValue(itemType, out item))
        {
            tGame.Instance.GameServer.PlayerData.fSetInventoryItemCount(invItem.ServerId, (instanceId == null)?0L:(long)instanceId, (int)quantity);
        }
        else
        {
            item = new tItem {
                definitionId = invItem.ServerId,
                id = (instanceId == null) ? 0L : (long)instanceId,
                count = (int)quantity,
                instanceValues = string.Empty
            };
            tGame.Instance.GameServer.PlayerData.fSetInventoryItem(item);
        }
    }

    /// <summary>
    /// Clears, then rebuilds through fAddItemNoNotify, so each dictionary key must be a string item
    /// id with a definition; keys without one are dropped. No refill cap is applied while loading.
    /// Timers are cleared and reset separately afterward.
    /// </summary>
    public void fSetInventory(int selectedPrince, System.Collections.Generic.Dictionary<string, tItem> items, System.Collections.Generic.List<tItemTimer> timers)
    {
        mSelectedPrinceVersion = selectedPrince;
        tGame.Instance.GameServer.PlayerData.fClearInventory();
        foreach (var kvp in items)
        {
            var item = kvp.Value;
            fAddItemNoNotify(kvp.Key, (uint)item.count, item.id, item.instanceValues, item.expiresAt);
        }

        tGame.Instance.GameServer.PlayerData.fClearTimers();
        foreach (tItemTimer timer in timers)
        {
            tGame.Instance.GameServer.PlayerData.fSetInventoryTimer(timer.definitionId, timer.startTime);
        }
    }

    /// <summary>
    /// One queued purchase: the caller's handler, the offer sent, and the gem count expected after
    /// it.
    /// </summary>
    private class tPendingPurchase
    {
        public tPendingPurchase(Action<tGameServer.tPurchaseResponseArgs> handler, iOffer attemptedOffer, uint gemResult)
        {
            ResponseToSendFromStore = handler;
            AttemptedOffer = attemptedOffer;
            GemResult = gemResult;
        }

        public Action<tGameServer.tPurchaseResponseArgs> ResponseToSendFromStore { get; private set; }
        public iOffer AttemptedOffer { get; private set; }
        public uint GemResult { get; private set; }
    }

    /// <summary>
    /// An item count wrapped in tWatched&lt;uint&gt;. fSubtract clamps to 0 with a warning when
    /// asked for more than held, and clears InstanceValue only on a normal subtract. fUseItem
    /// follows the same ability, subtract and event order as fConsumeItem, but refuses when too few
    /// are held. The single-argument constructor uses count 0 and instance id -1.
    /// </summary>
    private class tItemInstance : iInvItemInstance
    {
        private tInventoryItemDef mItemDef;
        private tWatched<uint> mCount;

        public tItemInstance(tInventoryItemDef itemDef)
            : this(itemDef, 0U, -1L)
        {
        }

        public tItemInstance(tInventoryItemDef itemDef, uint count, long instanceId)
            : this(itemDef, count, instanceId, string.Empty)
        {
        }

        public tItemInstance(tInventoryItemDef itemDef, uint count, long instanceId, string instanceValue)
        {
            mItemDef = itemDef;
            mCount = new tWatched<uint>(count);
            InstanceId = instanceId;
            InstanceValue = instanceValue;
        }

        public tWatched<uint> CountWatched
        {
            get { return mCount; }
        }

        public tInventoryItemDef Def
        {
            get { return mItemDef; }
        }

        public bool fIsEmpty()
        {
            return mCount.Value == 0;
        }

        public uint Count
        {
            get { return mCount.Value; }
        }

        public long InstanceId { get; set; }

        public string InstanceValue { get; set; }

        public override string ToString()
        {
            return "type: " + mItemDef.InventoryItemId + " - ct: " + mCount.Value.ToString();
        }

        public void fAdd(uint amt)
        {
            mCount.Value += amt;
        }

        public void fSubtract(uint amt)
        {
            if (amt > mCount.Value)
            {
                tGame.fWarning("Trying to consume more items than exist. [" + mItemDef.InventoryItemId + "] had: " + mCount + " needed: " + amt);
                mCount.Value = 0;
            }
            else
            {
                mCount.Value -= amt;
                InstanceValue = string.Empty;
            }
        }

        public void fSet(uint amt)
        {
            mCount.Value = amt;
        }

        public bool fUseItem(uint amt)
        {
            if (mCount.Value < amt)
            {
                tGame.fLog("tItemInstance.fUseItem - attempting to use item with count < 1, [" + ToString());
                return false;
            }

            if (mItemDef.AbilityType != tAbility.eType.None)
            {
                tAbility.fCreateAbility(mItemDef.AbilityType, tGame.Instance.Prince.gameObject);
            }

            fSubtract(amt);

            if (mItemDef.BuffType != tBuff.tBuffType.cBuff_None)
            {
                nMessenger.tMessenger<tInventoryItemDef, GameObject>.fInvoke(cItemConsumedEvent, mItemDef, null);
            }

            return true;
        }
    }
}
