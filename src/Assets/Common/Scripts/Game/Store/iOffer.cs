// An offer of the store: what it gives, and its price in gems or cash.
public interface iOffer
{
    string OfferId { get; }
    string InventoryItemId { get; }
    uint Count { get; }
    uint CountCap { get; }
    int GemCost { get; }
    string CashCost { get; }
    bool IsVirtual { get; }
    string IapId { get; }
    long ProductId { get; }
    string OfferSpriteName { get; }
    string OfferNameKey { get; }
    string OfferDescKey { get; }

    bool fHasTag(string tag);
}
