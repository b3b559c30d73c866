/*
 * Popup for one store offer that either sells it or only describes it. fSetOfferToPurchase fills
 * the view and price (gems when the offer has no cash cost, otherwise a localized cash price) and
 * keeps a callback; fSetOfferToDescription fills the same view but clears the offer, so the button
 * just closes the menu. fTryPurchase starts a cash or gem purchase through the inventory, or opens
 * the gem shop when gems are short, and fPurchaseBoost turns the server reply into a status, logs
 * analytics, calls the callback and closes the menu.
 */
using System;
using UnityEngine;

public class tMiniBoostPurchaseMenu : MonoBehaviour
{
	/// <summary>
	/// Receives the resulting offer and status; the offer is null when the status is Error.
	/// </summary>
	public delegate void tConfirmHandler(iOffer confirmedOffer, ePurchaseStatus purchaseStatus);

	[SerializeField]
	UISprite mIcon;

	[SerializeField]
	UISprite mCountBG;

	[SerializeField]
	UILabel mCountLabel;

	[SerializeField]
	UILabel mNameLabel;

	[SerializeField]
	UILabel mDropShadowLabel;

	[SerializeField]
	UILabel mDescriptionLabel;

	[SerializeField]
	GameObject mButtonGO;
	
	[SerializeField]
	UIButton mButtonExit;

	[SerializeField]
	UISysFontLabel mCostLabel;

	[SerializeField]
	UISysFontLabel mCostShadowLabel;

	[SerializeField]
	GameObject mGemIcon;

	[SerializeField]
	UISprite mSpinner;

	/// <summary>
	/// Set only by fSetOfferToPurchase and cleared by fSetOfferToDescription and fCloseMenu, so one
	/// setup gets at most one callback.
	/// </summary>
	private tConfirmHandler mUseConfirmHandler;

	//offer to purchase
	private iOffer mOffer;

	public void fSetOfferToPurchase(iOffer offerToPurchase, tConfirmHandler confirmHandler)
	{
		fSetOffer(offerToPurchase);

		mUseConfirmHandler = confirmHandler;

		// An empty or null cash cost means the offer is priced in gems.
		if(string.IsNullOrEmpty(offerToPurchase.CashCost))
		{
			fSetBoostCost(offerToPurchase.GemCost);
		}
		else
		{
			fSetBoostCashCost(offerToPurchase);
		}
	}

	public void fSetOfferToDescription(iOffer offerToDisplay)
	{
		fSetOffer(offerToDisplay);

		// fSetOffer stored the offer; clearing it here is what makes fTryPurchase close the menu
		// instead of buying.
		mOffer = null;
		mUseConfirmHandler = null;

		fSetButtonText(Localization.Localize("Store_PurchaseCongrats_Ok"));
	}

	/// <summary>
	/// Shared display setup for both modes; it first restores the price button, exit button and
	/// hidden spinner left by an earlier purchase, then hides the price button again for a capped
	/// offer.
	/// </summary>
	private void fSetOffer(iOffer offerToDisplay)
	{
		mOffer = offerToDisplay;

		tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;

		//icon
		mIcon.spriteName = inventory.fSTORE_GetOfferSpriteName(offerToDisplay);

		mNameLabel.text = mDropShadowLabel.text = inventory.fSTORE_GetLocalizedOfferName(offerToDisplay);
		mDescriptionLabel.text = inventory.fSTORE_GetLocalizedOfferDesc(offerToDisplay);

		mNameLabel.font = mDropShadowLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		mDescriptionLabel.font = tGameData.Instance.GetCurrentLanguageFont();

		//the last purchase left the spinner up in place of the price tag and the exit
		mSpinner.gameObject.SetActive(false);
		mButtonGO.SetActive(true);
		fShowExitButton(true);

		// For a capped offer the price button stays hidden, although fSetButtonText turns it back
		// on in description mode.
		if (inventory.fSTORE_IsOfferCapped(offerToDisplay))
		{
			//hide the price tag
			mButtonGO.SetActive(false);
		}

		fSetCount(offerToDisplay);
	}

	private void fSetBoostCost(int boostCost)
	{
		mCostShadowLabel.Text = mCostLabel.Text = boostCost.ToString();

		mGemIcon.SetActive(true);
	}

	private void fSetBoostCashCost(iOffer offer)
	{
		mCostShadowLabel.Text = mCostLabel.Text = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GetLocalizedCashCost(offer);

		mGemIcon.SetActive(false);
	}

	private void fSetButtonText(string text)
	{
		mCostLabel.Text = mCostShadowLabel.Text = text;

		mGemIcon.SetActive(false);
		mButtonGO.SetActive(true);
	}

	private void fSetCount(iOffer offerToDisplay)
	{
        // The count badge shows only for more than one item and no hide-count tag; e.g. Count 3
        // shows "3", Count 1 hides the badge.
        if (offerToDisplay.Count > 1 && offerToDisplay.fHasTag(tOfferTable.cHideCountTag) == false)
        {
			mCountBG.enabled = true;
			mCountLabel.text = offerToDisplay.Count.ToString();
		}
		else
		{
			mCountBG.enabled = false;
            mCountLabel.enabled = false;
		}
	}

	private void fTryPurchase()
	{
		if(mOffer == null)
		{
			//just close the menu
			fCloseMenu();
			return;
		}

		// Cash purchase: the exit button is hidden so the popup can't be closed while waiting for
		// fPurchaseBoost.
		if(string.IsNullOrEmpty(mOffer.CashCost) == false)
		{
			//purchase item with cash
			fShowExitButton(false);
			tGame.Instance.Player.PlayerState.Inventory.fSTORE_PurchaseOfferWithCash(mOffer, fPurchaseBoost);

			fShowSpinner();
		}
		else
		{
			// The gem path needs a positive gem cost, which also keeps the uint cast below from
			// receiving a negative value.
			if(mOffer.GemCost <= 0)
			{
				//can't do anything because there is no cost to this item
				tGame.fError("tMiniBoostPurchaseMenu.fTryPurchase - in a weird state because offer [" + mOffer.OfferId + "] has no cash or gem cost.");
				return;
			}

			// E.g. a cost of 40 with 35 gems fails this test and opens the gem shop instead.
			if(fCheckCanAfford((uint)mOffer.GemCost))
			{
				//purchase using gems
				fShowSpinner();
				fShowExitButton(false);
				tGame.Instance.Player.PlayerState.Inventory.fSTORE_PurchaseOfferWithGems(mOffer, fPurchaseBoost);
			}
			else
			{
				//show gem purchase menu
				fCannotAfford();
			}
		}
	}

	private bool fCheckCanAfford(uint gemCost)
	{
		return (gemCost <= tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount());
	}

	private void fCannotAfford()
	{
		tAnalytics.fFireEvent(tAnalytics.eEventType.Messages, new tAnalytics.tStep(tAnalytics.eMessageStep.OutOfGems),
		                      new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));

		// Passes this object to the gem shop so that shop can message it when done.
		tGame.Instance.MenuFramework.fShowMiniGemPurchase(gameObject);
	}

    /// <summary>
    /// Only a succeeded purchase reply yields an offer: succeeded and cancelled gives Cancel,
    /// succeeded otherwise gives Purchase, anything else gives Error with a null offer. Analytics
    /// fire only when an offer came back, tagged as cash or gem by the same empty-cash-cost rule.
    /// The callback then runs and the menu closes in every case.
    /// </summary>
    private void fPurchaseBoost(tGameServer.tResponseArgs args)
    {
        ePurchaseStatus status;
        iOffer offer;
        tGameServer.tPurchaseResponseArgs purchaseArgs = args as tGameServer.tPurchaseResponseArgs;

        if (purchaseArgs != null && purchaseArgs.Succeeded)
        {
            status = purchaseArgs.Cancelled ? ePurchaseStatus.Cancel : ePurchaseStatus.Purchase;
            offer = purchaseArgs.Offer;

            if (offer != null)
            {
                if (!string.IsNullOrEmpty(offer.CashCost))
                {
                    tAnalytics.fFireEvent(tAnalytics.eEventType.BoostGained,
                                      new tAnalytics.tStep(offer.InventoryItemId),
                                      new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats),
                                      tAnalytics.fCreateTags("cost", offer.CashCost, "source", "buy", "currency", "cash", "count", offer.Count));
                }
                else
                {
                    tAnalytics.fFireEvent(tAnalytics.eEventType.BoostGained,
                                  new tAnalytics.tStep(offer.InventoryItemId),
                                  new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats),
                                  tAnalytics.fCreateTags("cost", offer.GemCost, "source", "buy", "currency", "gem", "count", offer.Count));
                }
            }
        }
        else
        {
            status = ePurchaseStatus.Error;
            offer = null;
        }

        if (mUseConfirmHandler != null)
        {
            mUseConfirmHandler(offer, status);
        }

        fCloseMenu();
    }

	private void fShowSpinner()
	{
		mSpinner.gameObject.SetActive(true);
		mButtonGO.SetActive(false);
	}

	private void fShowExitButton(bool show)
	{
		if(mButtonExit != null)
		{
			mButtonExit.gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Deactivating the parent hides the whole popup; dropping the callback keeps a later reply
	/// from reaching it.
	/// </summary>
	private void fCloseMenu()
	{
		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);

		mUseConfirmHandler = null;
	}
}
