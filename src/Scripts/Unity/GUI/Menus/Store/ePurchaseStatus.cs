// The outcome of a purchase confirmation, sent by tMiniBoostPurchaseMenu to its confirm handler.
public enum ePurchaseStatus
{
	Purchase,
	Cancel,
	Error
}
