/*
 * Small popup that buys gems from the single offer in the "MiniGemPopup" category and reports back
 * by SendMessage to a receiver set through fSetCompleteReceiver. Success shows a congrats menu and
 * then sends fPurchaseGemsComplete; a failed or cancelled purchase or a wrong offer count sends
 * fPurchaseCancel. Each outcome ends by deactivating the parent object.
 */
using UnityEngine;

public class tMiniGemPurchase : MonoBehaviour
{
	const string cMiniGemCategory = "MiniGemPopup";

	GameObject mPurchaseCompleteReceiver = null;

	public void fSetCompleteReceiver(GameObject newReceiver)
	{
		mPurchaseCompleteReceiver = newReceiver;
	}

	private void fPurchaseResponseHandler(iOffer confirmedOffer, ePurchaseStatus purchaseStatus)
	{
        // Any status other than Purchase, Cancel included, shows the purchase-failed dialog before
        // closing.
        if (purchaseStatus != ePurchaseStatus.Purchase)
        {
            tGame.Instance.MenuFramework.fShowErrorDialog("Error_PurchaseFailed", false, true);
			fCancelPurchase();
			return;
		}

		tGame.Instance.MenuFramework.fShowPurchaseCongratsMenu(confirmedOffer, "Store_PurchaseCongrats_Desc", fCongratsEndedHandler);
	}

	private void fCongratsEndedHandler()
	{
		// The receiver is optional; without one the popup simply closes.
		if (mPurchaseCompleteReceiver != null) mPurchaseCompleteReceiver.SendMessage("fPurchaseGemsComplete");

		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);
	}

	private void fPurchaseGems()
	{
		System.Collections.Generic.List<iOffer> purchaseOffers = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GetOffersByType(cMiniGemCategory);

		//expect only one item per category, otherwise find the way to determine what is the real gem gump
		if(purchaseOffers.Count != 1)
		{
			tGame.Instance.MenuFramework.fShowErrorDialog("Error_MiniGemOfferMismatch", false, true);
			if (mPurchaseCompleteReceiver != null) mPurchaseCompleteReceiver.SendMessage("fPurchaseCancel");

			//disable all game objects
			gameObject.transform.parent.gameObject.SetActive(false);
			return;
		}

		// The confirm menu reports its result to fPurchaseResponseHandler.
		tGame.Instance.MenuFramework.fShowPurchaseConfirmGems(purchaseOffers[0], fPurchaseResponseHandler);
	}

	private void fCancelPurchase()
	{
		if (mPurchaseCompleteReceiver != null) mPurchaseCompleteReceiver.SendMessage("fPurchaseCancel");

		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);
	}
}
