/*
 * Loads the store's offer catalogue from a JSON text resource into a dictionary keyed by offer id,
 * then answers lookups and filtered lists over it. The constructor only creates an empty
 * dictionary, so the queries return empty results or null until fInitialize has run. Two patch
 * methods later overwrite fields on the loaded instances in place: one sets cash prices by IAP id,
 * the other applies per-offer server patches by offer id. Callers see offers only through iOffer,
 * while the nested tOfferInstance, tOfferEntry and tOfferTableData types hold the deserialised
 * rows and the stored records.
 */
using System.Collections.Generic;
using UnityEngine;

public class tOfferTable
{
    private const string cOfferTablePath = "Tables/OfferTable";
    public static string cHideCountTag = "hide_count";       

    /// <summary>
    /// Offers keyed by offerId. Every query below enumerates or looks up this dictionary, and
    /// enumeration order decides which match the by-IAP-id and by-product-id searches return first.
    /// </summary>
    Dictionary<string, tOfferInstance> mOffers;

    public tOfferTable()
    {
        mOffers = new Dictionary<string, tOfferInstance>();
    }

    public void fInitialize()
    {
        // Resources.Load returns null when no asset exists at the path; that case is reported and
        // leaves the current offers untouched.
        TextAsset lTextAsset = (TextAsset)Resources.Load(cOfferTablePath, typeof(TextAsset));
        if (lTextAsset == null)
        {
            tGame.fError("tOfferTable - failed to load TextAsset at [" + cOfferTablePath + "]");
            return;
        }
        tOfferTableData lOfferTableData = JSONSerializer.Deserialize<tOfferTableData>(lTextAsset.text);

        // Replaced before filling, so calling fInitialize again discards any earlier patches
        // instead of merging with them.
        mOffers = new Dictionary<string, tOfferTable.tOfferInstance>();

        foreach (var lOfferDatum in lOfferTableData.OfferEntries)
        {
            // Dictionary.Add throws on a repeated key, so offerId values in the table must be
            // unique.
            mOffers.Add(lOfferDatum.offerId, new tOfferInstance(lOfferDatum));
        }
    }

    /// <summary>
    /// Keeps the input order and length: an id with no offer adds a null entry, so callers must
    /// check each element.
    /// </summary>
    public List<iOffer> fGetOfferListByIds(List<string> offers)
    {
        List<iOffer> list = new List<iOffer>();

        foreach(var offer in offers)
        {
            list.Add(fFindOffer(offer));
        }

        return list;
    }


    /// <summary>
    /// Matches category against each offer's Collections with List.Contains, which is an exact,
    /// case-sensitive string comparison.
    /// </summary>
    public List<iOffer> fGetOfferListByCategory(string category)
    {
        List<iOffer> list = new List<iOffer>();

        foreach(var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if(!offer.Collections.Contains(category))
            {
                continue;
            }

            list.Add(offer);
        }

        return list;
    }

    public List<iOffer> fGetFeaturedOfferList()
    {
        List<iOffer> list = new List<iOffer>();

        foreach(var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if(!offer.Featured)
            {
                continue;
            }

            list.Add(offer);
        }

        return list;
    }

    public List<iOffer> fGetAllOffers()
    {
        var retlist = new List<iOffer>();

        foreach (var entry in mOffers)
        {
            retlist.Add(entry.Value);
        }

        return retlist;
    }

    /// <summary>
    /// Offers with a null or empty IapId are skipped, so the array can be shorter than the offer
    /// count; repeated IAP ids are kept.
    /// </summary>
    public string[] fGetAllIapIds()
    {
        List<string> list = new List<string>();

        foreach(var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if(string.IsNullOrEmpty(offer.IapId))
                continue;

            list.Add(offer.IapId);
        }

        return list.ToArray();
    }

    /// <summary>
    /// Returns null when offerId is not a key, because TryGetValue leaves the out value null in
    /// that case.
    /// </summary>
    public iOffer fFindOffer(string offerId)
    {
        tOfferInstance lOfferInstance = null;

        mOffers.TryGetValue(offerId, out lOfferInstance);

        return lOfferInstance;
    }

    /// <summary>
    /// Linear scan that returns the first offer whose IapId compares equal under string.Compare, or
    /// null if none does.
    /// </summary>
    public iOffer fFindOfferByIapId(string iapId)
    {
       
        foreach (var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if (string.Compare(offer.IapId, iapId) == 0)
            {
                return offer;
            }
        }

        return null;
    }

    /// <summary>
    /// Linear scan by numeric ProductId that returns null when no offer matches.
    /// </summary>
    public iOffer fFindOffer(long productId)
    {
        foreach (var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if (offer.ProductId == productId)
            {
                return offer;
            }
        }

        return null;
    }

    /// <summary>
    /// Overwrites CashCost from a map of IAP id to price string. Offers whose IapId has no entry
    /// are logged and keep their current price.
    /// </summary>
    public void fPatchOfferTable(Dictionary<string, string> products)
    {
        tGame.fLog("Patching - " + products.ToString());

        foreach(var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if(!products.ContainsKey(offer.IapId))
            {
                tGame.fLog("tOfferTable.fPatchOfferTable - no Apple patch entry for [" + offer.IapId + "] on offer [" + offer.OfferId + "]");
                continue;
            }

            offer.CashCost = products[offer.IapId];
        }
    }

    /// <summary>
    /// Applies server patches keyed by OfferId. Collections, GemCost, CashCost, ProductId and IapId
    /// change only when the patch supplies a value. Tags and ProductCounts are always replaced, so
    /// a missing or empty list in the patch clears them.
    /// </summary>
    public void fPatchOfferTable(Dictionary<string, tGameServer.tStoreCatalogResponseArgs.tOfferPatch> patchEntries)
    {
        foreach (var entry in mOffers)
        {
            tOfferInstance offer = entry.Value;

            if(!patchEntries.ContainsKey(offer.OfferId))
                continue;

            var patch = patchEntries[offer.OfferId];

            if(patch.Collections != null)
            {
                // Copied, so later changes to the patch's list do not reach the offer.
                offer.Collections = new List<string>(patch.Collections);
            }

            if(patch.GemCost.HasValue)
            {
                offer.GemCost = patch.GemCost.Value;
            }

            if(!string.IsNullOrEmpty(patch.CashCost))
            {
                offer.CashCost = patch.CashCost;
            }

            if(patch.ProductId.HasValue)
            {
                offer.ProductId = patch.ProductId.Value;
            }

            if (!string.IsNullOrEmpty(patch.IapId))
            {
                offer.IapId = patch.IapId;
            }

            if(patch.Tags != null && patch.Tags.Count > 0)
            {
                // Assigned by reference, so the offer shares this list with the patch object.
                offer.Tags = patch.Tags;
            }
            else
            {
                offer.Tags = new List<tGameServer.tStoreCatalogResponseArgs.tProductTag>();
            }

            if(patch.ProductCounts != null && patch.ProductCounts.Count > 0)
            {
                // A non-empty ProductCounts makes its first entry override InventoryItemId and
                // Count on this offer.
                offer.ProductCounts = patch.ProductCounts;
            }
            else
            {
                offer.ProductCounts = new List<tGameServer.tStoreCatalogResponseArgs.tProductCount>();
            }

        }
    }

    /// <summary>
    /// Mutable offer record built from one tOfferEntry. ProductCounts starts null and is set only
    /// by the server patch; until then InventoryItemId and Count return the table defaults kept in
    /// the private fields.
    /// </summary>
    class tOfferInstance : iOffer
    {
        private string mDefaultInventoryItemId;
        private uint   mDefaultCount;

        public tOfferInstance(tOfferEntry entry)
        {
            OfferId = entry.offerId;
            InventoryItemId = entry.inventoryItemId;
            OfferSpriteName = entry.offerSpriteName;
            OfferNameKey = entry.offerNameKey;
            OfferDescKey = entry.offerDescKey;
            // Unchecked casts: a negative table value wraps, so -1 becomes 4294967295.
            Count = (uint)entry.count;
            CountCap = (uint)entry.countCap;
            GemCost = entry.gemCost;
            CashCost = entry.cashCost;
            Featured = entry.featured;
            IapId = entry.iapId;
            ProductId = entry.productId;

            // Tags and Collections are copied into fresh lists and start non-null, so fHasTag and
            // the category filter can iterate them directly.
            Tags = (entry.tags != null) ? new List<tGameServer.tStoreCatalogResponseArgs.tProductTag>(entry.tags) : new List<tGameServer.tStoreCatalogResponseArgs.tProductTag>();

            if (entry.collections != null)
            {
                Collections = new List<string>(entry.collections);
            }
            else
            {
                Collections = new List<string>();
            }
        }

        // IOffer Interface //

        public bool IsVirtual
        {
            // Virtual means priced in gems only. GemCost 50 with no CashCost gives true; a
            // negative GemCost or any non-empty CashCost gives false.
            get { return GemCost >= 0 && string.IsNullOrEmpty(CashCost); }
        }

        public string          OfferId              { get; set; }
        public List<string>    Collections          { get; set; }
        public string          OfferSpriteName      { get; set; }
        public string          OfferNameKey         { get; set; }
        public string          OfferDescKey         { get; set; }
        public uint            CountCap             { get; set; }
        public int             GemCost              { get; set; }
        public string          CashCost             { get; set; }
        public bool            Featured             { get; set; }
        public string          IapId                { get; set; }
        public long            ProductId            { get; set; }
        public List<tGameServer.tStoreCatalogResponseArgs.tProductTag> Tags                { get; set; }
        public List<tGameServer.tStoreCatalogResponseArgs.tProductCount> ProductCounts     { get; set; }


        public string InventoryItemId
        {
            get
            {
                // The first ProductCounts entry takes precedence over the table value, and later
                // entries are ignored here.
                if (ProductCounts != null && ProductCounts.Count >= 1)
                {
                    return ProductCounts[0].key;
                }

                return mDefaultInventoryItemId;
            }

            set
            {
                mDefaultInventoryItemId = value;
            }
        }

        public uint Count
        {
            get
            {
                if (ProductCounts != null && ProductCounts.Count >= 1)
                {
                    // Same precedence as InventoryItemId: with a first ProductCounts entry whose
                    // value is 12, Count is 12 whatever the table default was.
                    return (uint)ProductCounts[0].value;
                }

                return mDefaultCount;
            }

            set
            {
                mDefaultCount = value;
            }
        }


        public override string ToString()
        {
            return string.Format("id:[{0}], cat:[{1}], iid:[{2}], onk:[{3}], odk:[{4}], ct:[{5}], gc:[{6}], cc:[{7}], ft:[{8}], iap:[{9}], pid:[{10}]", OfferId, Collections, InventoryItemId, OfferNameKey, OfferDescKey, Count, GemCost, CashCost, Featured, IapId, ProductId);
        }

        /// <summary>
        /// Replaces the list instead of editing it, so code holding the old Collections list does
        /// not see the change.
        /// </summary>
        public void fSetCollections(string[] newCollections)
        {
            Collections = new List<string>(newCollections);
        }

        // Offer specific
        public bool fHasTag(string tag)
        {
            // Exact key match against Tags; an empty list returns false.
            foreach (tGameServer.tStoreCatalogResponseArgs.tProductTag productTag in Tags)
            {
                if (productTag.key == tag)
                {
                    return true;
                }
            }

            return false;
        }

    }

    /// <summary>
    /// Shape of one row in the offer table JSON, which fInitialize deserialises and turns into a
    /// tOfferInstance.
    /// </summary>
    class tOfferEntry
    {
        public string   offerId;
        public string[] collections;
        public string   inventoryItemId;
        public string   offerSpriteName;
        public string   offerNameKey;
        public string   offerDescKey;
        public int      count;
        public int      countCap;
        public int      gemCost;
        public string   cashCost;
        public bool     featured;
        public string   iapId;
        public long     productId;

        public tGameServer.tStoreCatalogResponseArgs.tProductTag[] tags;
    }

    /// <summary>
    /// Root of the offer table JSON; fInitialize iterates OfferEntries to build the dictionary.
    /// </summary>
    class tOfferTableData
    {
        public tOfferEntry[] OfferEntries;
    }
}
