// An offer's button in the store list: shows the offer and asks its store to confirm the purchase when clicked.
using UnityEngine;

public class tStoreOfferButton : MonoBehaviour
{
	[SerializeField] private UISprite mIcon;
	[SerializeField] private UILabel mNameLabel;
	[SerializeField] private UILabel mCountLabel;
	[SerializeField] private UILabel mCostLabel;

	private iOffer mOffer;
	private tStorePanel mParentStore;

	public tStorePanel ParentStore
	{
		set { mParentStore = value; }
	}

	/// <summary>
	/// Setting Offer fills the icon and every label from the player's inventory at once, so the
	/// offer must not be null and the serialized widgets must already be wired.
	/// </summary>
	public iOffer Offer
	{
		get { return mOffer; }
		set
		{
			mOffer = value;
			tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;
			mIcon.spriteName = inventory.fSTORE_GetOfferSpriteName(mOffer);
			mNameLabel.text = inventory.fSTORE_GetLocalizedOfferName(mOffer);
			mCountLabel.text = mOffer.Count.ToString();
			// The count shows only for bundles of more than one without the hide-count tag; e.g.
			// Count 3 shows "3", and Count 1 stays hidden.
			mCountLabel.enabled = mOffer.Count > 1 && !mOffer.fHasTag(tOfferTable.cHideCountTag);
			// Virtual offers show their gem cost; others show the inventory's localized cash
			// price.
			mCostLabel.text = mOffer.IsVirtual ? mOffer.GemCost.ToString() : inventory.fSTORE_GetLocalizedCashCost(mOffer);
		}
	}

	private void OnClick()
	{
		// Without a parent store, a click does nothing.
		if (mParentStore != null)
		{
			mParentStore.fShowPurchaseConfirm(mOffer);
		}
	}
}
