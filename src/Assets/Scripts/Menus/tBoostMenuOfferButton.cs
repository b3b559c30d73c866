// A boost offer's button in the boost menu (and the out-of-magic screen): shows the offer and sends fOfferClicked(this) to its menu.
using UnityEngine;

/// <summary>
/// Setting Offer redraws everything from the current inventory; the labels do not change again
/// until Offer is set again. The count label and the cost label are shown one at a time: the count
/// when the item is owned, the cost otherwise.
/// </summary>
public class tBoostMenuOfferButton : MonoBehaviour
{
    [SerializeField]
    private UISprite mIcon;

    [SerializeField]
    private UISprite mHighlight;

    [SerializeField]
    private UILabel mCountLabel;

    [SerializeField]
    private UILabel mCostLabel;

    private iOffer mOffer;
    private GameObject mParentMenu;
    private bool mLocked;
    private bool mHighlighted;

    public GameObject ParentMenu
    {
        set { mParentMenu = value; }
    }

    public iOffer Offer
    {
        get { return mOffer; }
        set
        {
            mOffer = value;
            tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;
            mIcon.spriteName = inventory.fSTORE_GetOfferSpriteName(mOffer);
            mCountLabel.text = inventory.fGetItemCount(mOffer.InventoryItemId).ToString();
            mCountLabel.enabled = HasCount;
            // A non-empty cash cost takes priority; otherwise the gem cost is shown as a number.
            mCostLabel.text = string.IsNullOrEmpty(mOffer.CashCost) ? mOffer.GemCost.ToString() : inventory.fSTORE_GetLocalizedCashCost(mOffer);
            mCostLabel.enabled = !HasCount;
            // Reapplies the stored highlight, so IsHighlighted can be set before or after Offer.
            mHighlight.enabled = mHighlighted;
        }
    }

    public bool IsHighlighted
    {
        get { return mHighlighted; }
        set
        {
            mHighlighted = value;
            mHighlight.enabled = value;
        }
    }

    public bool IsLocked
    {
        get { return mLocked; }
    }

    public bool HasCount
    {
        // Reads the inventory each time it is called, so it follows purchases made after Offer was
        // set.
        get { return tGame.Instance.Player.PlayerState.Inventory.fGetItemCount(mOffer.InventoryItemId) > 0; }
    }

    public void fSetCanAfford(bool canAfford)
    {
        mCostLabel.color = canAfford ? Color.white : Color.grey;
    }

    public void fSetEnabled(bool enabled)
    {
        // Disabling blocks clicks as well as greying the icon.
        mLocked = !enabled;
        mIcon.color = enabled ? Color.white : Color.grey;
    }

    private void OnClick()
    {
        if (!mLocked && mParentMenu != null)
        {
            // DontRequireReceiver skips a parent without fOfferClicked instead of logging an
            // error.
            mParentMenu.SendMessage("fOfferClicked", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
