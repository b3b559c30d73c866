/*
 * Popup shown when the player needs more magic, offering to buy refills, ask friends for magic, or
 * play on. fSetCompleteReceiver picks the map or play layout and its text, Start fills the refill
 * price, and Update shows the time to the next life each frame. A confirmed purchase shows a
 * congrats menu and then sends fPurchaseLivesComplete to the receiver; play-anyway sends the same
 * message directly, while a failed or cancelled purchase closes without it.
 */
using UnityEngine;

public class tMiniLivesPurchaseMenu : MonoBehaviour
{
	[SerializeField]
	GameObject mMapContainer;

	[SerializeField]
	GameObject mPlayContainer;

	[SerializeField]
	UILabel mLabelMagicOut;

	[SerializeField]
	UILabel mLabelMagicLow;

	[SerializeField]
	UILabel mLabelMagicAskFriends;

	[SerializeField]
	UILabel mLabelTimer;

    [SerializeField]
    UILabel mTitleLabel;

    [SerializeField]
    UILabel mTitleDropLabel;

	[SerializeField]
	UILabel mPriceLabel;

	[SerializeField]
	UILabel mPriceDropLabel;

	/// <summary>
	/// Must be set through fSetCompleteReceiver before fCongratsEndedHandler runs.
	/// </summary>
	GameObject mPurchaseCompleteReceiver = null;

    string mTitle;

	public void fSetCompleteReceiver(GameObject newReceiver, eMiniLivesMode mode)
	{
        fSetMode(mode);
		fSetDescription(mode);
		mPurchaseCompleteReceiver = newReceiver;
	}

    public void fSetTitleLocKey(string locKey)
    {
        string locText = Localization.Localize(locKey);
        fSetText(mTitleLabel, locText);
        fSetText(mTitleDropLabel, locText);
    }
    
    /// <summary>
    /// A missing label is skipped; removing UILocalize stops it from replacing the text set here
    /// with its own localized key.
    /// </summary>
    private void fSetText(UILabel label, string text)
    {
        if (label == null)
        {
            return;
        }

        label.text = text;
        label.font = tGameData.Instance.CurrentLanguageFont;

        //clean up the UILocalize component
        GameObject.Destroy(label.GetComponent<UILocalize>());
    }

	private void Start()
	{
		iOffer magicOffer = tInventoryData.fSTORE_GetOffer("Magic Refills");

		// Without the offer the price labels keep their prefab text.
		if (magicOffer == null)
		{
			return;
		}

		if (mPriceLabel != null)
		{
			mPriceLabel.text = magicOffer.CashCost;
		}
		
		if (mPriceDropLabel != null)
		{
			mPriceDropLabel.text = magicOffer.CashCost;
		}
	}

	private void Update()
	{
		mLabelTimer.text = tGame.Instance.TimeToNextLife;
	}

	private void fSetMode(eMiniLivesMode mode)
	{
        // force out map mode if out of magic
        if (tGame.Instance.Player.PlayerState.OutOfMagic)
        {
            mode = eMiniLivesMode.Map;
        }

		// The forced mode is local; fSetDescription still gets the caller's mode, so play mode
		// while out of magic shows the map layout with the out-of-magic text.
		if (mMapContainer != null)
		{
			bool mapMode = (mode == eMiniLivesMode.Map);
			mMapContainer.SetActive(mapMode);
		}

		if (mPlayContainer != null)
		{
			bool playMode = (mode != eMiniLivesMode.Map);
			mPlayContainer.SetActive(playMode);
		}
	}

	private void fSetDescription(eMiniLivesMode mode)
	{
		// All three labels must exist, or none is changed.
		if (mLabelMagicOut == null || mLabelMagicLow == null || mLabelMagicAskFriends == null)
		{
			return;
		}

		mLabelMagicOut.enabled = false;
		mLabelMagicLow.enabled = false;
		mLabelMagicAskFriends.enabled = false;

		// Map mode always shows the ask-friends text; otherwise out of magic wins over low on
		// magic, which wins over the default ask-friends text.
		if (mode == eMiniLivesMode.Map)
		{
            mLabelMagicAskFriends.enabled = true;
			return;
		}

		if (tGame.Instance.Player.PlayerState.OutOfMagic)
		{
			mLabelMagicOut.enabled = true;
		}
		else if (tGame.Instance.Player.PlayerState.LowOnMagic)
		{
			mLabelMagicLow.enabled = true;
		}
		else
		{
			mLabelMagicAskFriends.enabled = true;
		}
	}

	private void fRequestMagic()
	{
        tGame.Instance.RequestManager.fSendMagicAsk(1);
	}

	private void fPurchaseMagic()
	{
		// Without network and authentication an info dialog is shown and no purchase confirm
		// opens.
		if (!tGame.Instance.fInternetReachableAndAuthenticated())
		{
			tGame.Instance.MenuFramework.fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
			return;
		}

        iOffer livesOffer = tInventoryData.fSTORE_GetOffer("Magic Refills");
		tGame.Instance.MenuFramework.fShowPurchaseConfirm(livesOffer, fPurchaseResponseHandler);
	}

	private void fPlayAnyway()
	{
		// Follows the path of a finished purchase, so the receiver gets fPurchaseLivesComplete
		// without anything being bought.
		fCongratsEndedHandler();
	}

	private void fPurchaseResponseHandler(iOffer confirmedOffer, ePurchaseStatus purchaseStatus)
	{
		if (purchaseStatus != ePurchaseStatus.Purchase)
		{
			fCancelPurchase();
			return;
		}
		
		tGame.Instance.MenuFramework.fShowPurchaseCongratsMenu(confirmedOffer, "Store_PurchaseCongrats_Desc", fCongratsEndedHandler);
	}

	private void fCongratsEndedHandler()
	{
		mPurchaseCompleteReceiver.SendMessage("fPurchaseLivesComplete");
		
		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);
	}

	private void fCancelPurchase()
	{
		//all the purchase to be canceled, close the buy magic window without issuing the play event.
		gameObject.transform.parent.gameObject.SetActive(false);
	}
}
