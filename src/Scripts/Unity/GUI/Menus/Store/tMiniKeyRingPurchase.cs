/*
 * Popup offering the key ring: Start shows the offer's price, as gems with the gem icon for a
 * virtual offer or as the cash price string otherwise. Buying sends fKeyRingTryPurchase to the
 * receiver and closes; cancelling only closes.
 */
using UnityEngine;

public class tMiniKeyRingPurchase: MonoBehaviour
{
	[SerializeField]
	UISysFontLabel mLabelPrice;
	[SerializeField]
	UISysFontLabel mLabelPriceDrop;
	[SerializeField]
	UISprite mGemIcon;

	GameObject mPurchaseCompleteReceiver = null;

	public void fSetCompleteReceiver(GameObject receiver)
	{
		mPurchaseCompleteReceiver = receiver;
	}

	private void Start()
	{
		iOffer keyRingOffer = tInventoryData.fSTORE_GetOffer("Key Ring - Gems");

		string price;

		if(keyRingOffer.IsVirtual)
		{
			mGemIcon.enabled = true;
			price = keyRingOffer.GemCost.ToString();
		}
		else
		{
			mGemIcon.enabled = false;
			price = keyRingOffer.CashCost;
		}

		if(mLabelPrice != null)
		{
			mLabelPrice.Text = price;
		}

		if(mLabelPriceDrop != null)
		{
			mLabelPriceDrop.Text = price;
		}
	}

	private void fOnPurchase()
	{
		// The receiver must have been set through fSetCompleteReceiver; the purchase itself is
		// left to it.
		mPurchaseCompleteReceiver.SendMessage("fKeyRingTryPurchase");

		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);
	}

	private void fOnCancel()
	{
		gameObject.transform.parent.gameObject.SetActive(false);
	}
}
