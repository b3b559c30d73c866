/*
 * Builds and runs a store popup. Static setters choose the offer category, title key, z offset and
 * whether to close after a purchase before the panel starts. Start lays out the title and fills a
 * scrolling grid with one button per distinct offer, and fExitShop restores those statics to their
 * defaults. A purchase goes from fShowPurchaseConfirm to a menu-framework confirmation dialog,
 * whose result returns to fPurchaseConfirmDeny; on success it refreshes every button and shows a
 * congratulation menu, whose end handler closes the shop only when close-on-purchase was
 * requested. The gem count label is rewritten every frame.
 */
using UnityEngine;
using System.Collections.Generic;

using Trace;

public class tStorePanel : MonoBehaviour
{
	[SerializeField] private UIGrid mGrid;
	[SerializeField] private UIDraggablePanel mDraggablePanel;
	[SerializeField] private tStoreOfferButton mStoreButtonPrefab;
	[SerializeField] private UILabel mGemCount;
	[SerializeField] private UILabel mTitle;
	[SerializeField] private UILabel mTitleDrop;
	[SerializeField] private UILabel mTicker;
	[SerializeField] private GameObject mFakeComingSoonPrince;

	public const string cCongratsDescKey = "Store_PurchaseCongrats_Desc";
	public const string cStoreCategoryId = "Store";
	public const string cStoreTitleLocKey = "Store_Title";

	/// <summary>
	/// These are static so callers can configure the next panel before it is instantiated; they
	/// keep their values across panels until fExitShop resets them.
	/// </summary>
	private static string mSelectedCategoryId = cStoreCategoryId;
	private static string mTitleLocKey = cStoreTitleLocKey;
	
	private static bool mCloseOnPurchase = false;
	private static float mZOffset = 0f;
	
	// This is StoreOfferCatagory TabletKey Now.
	public static void fSetCategory(string catId)
	{
		mSelectedCategoryId = catId;
	}
	
	public static void fSetCloseOnPurchase(bool closeOnPurchase)
	{
		mCloseOnPurchase = closeOnPurchase;
	}
	
	public static void fSetZOffset(float zOffset)
	{
		mZOffset = zOffset;
	}
	
	public static void fSetTitleKey(string titleKey)
	{
		mTitleLocKey = titleKey;
	}
	

	/// <summary>
	/// tGame calls this to continue the purchase after the user confirms they
	/// want to do this
	/// </summary>
	/// <param name="offerToShow"></param>
	public void fShowPurchaseConfirm(iOffer offerToShow)
	{
		// Gem offers get their own confirmation dialog; both paths report back to
		// fPurchaseConfirmDeny.
		if(offerToShow.InventoryItemId == "gem")
		{
			tGame.Instance.MenuFramework.fShowPurchaseConfirmGems(offerToShow,
				fPurchaseConfirmDeny);
		}
		else
		{
			tGame.Instance.MenuFramework.fShowPurchaseConfirm(offerToShow,
				fPurchaseConfirmDeny);
		}
	}

	private void Start()
	{
		// Shifts the whole panel along z by the offset set through fSetZOffset, which is zero by
		// default.
		transform.position += new Vector3( 0f, 0f, mZOffset );

		mTicker.text = mTitleDrop.text = mTitle.text = Localization.Localize( mTitleLocKey );

		mTicker.font = mTitleDrop.font = mTitle.font = tGameData.Instance.GetCurrentLanguageFont();
		
		fShowStoreCategory();
	}
	
	private void Update()
	{
		mGemCount.text = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount().ToString();
	}

	/// <summary>
	/// builds the list of offers to show
	/// </summary>
	private void fShowStoreCategory()
	{
		fClearScrollList();
		
		//use tPlayerInventory to get list of buttons to show = offers to show
		List<iOffer> offersToShow = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GetOffersByType(mSelectedCategoryId);
		
		// Only the first offer is traced, and only when the list is not empty.
		if (offersToShow.Count > 0)
		{
			iOffer offer = offersToShow[0];
			
			tTrace.Log(eTrace.Store, "Gem Pile: \n\tOfferId:\t{0}\n\tCashCost:\t{1}\n\tIapId:\t{2}\n\tProductId:\t{3}", new object[]{ offer.OfferId, offer.CashCost, offer.IapId, offer.ProductId } );
		}
		
		fBuildButtonGrid(offersToShow);
	}
	
	/// <summary>
	/// receives the result of the purchase confirmation
	/// </summary>
	/// <param name="confirmedOffer"></param>
	/// <param name="purchaseStatus"></param>
	private void fPurchaseConfirmDeny(iOffer confirmedOffer,
		ePurchaseStatus purchaseStatus)
	{
		if(purchaseStatus == ePurchaseStatus.Cancel)
		{
			return;
		}
		
		if(purchaseStatus == ePurchaseStatus.Error)
		{
			tGame.fWarning("tStorePanel.fPurchaseConfirmDeny - purchase failed.");
			tGame.Instance.MenuFramework.fShowErrorDialog(
				"Store_Error_PurchaseFailure", false, true);
			return;
		}
		
		tStoreOfferButton[] buttons = mGrid.transform.GetComponentsInChildren<tStoreOfferButton>(true);
		foreach( tStoreOfferButton b in buttons )
		{
			// Assigning each button its own offer again reruns the Offer setter with the same
			// value, so the buttons redraw after the purchase.
			b.Offer = b.Offer;
		}

		
		tGame.Instance.MenuFramework.fShowPurchaseCongratsMenu(confirmedOffer,
			cCongratsDescKey, fCongratsEndedHandler);
	}

	private void fCongratsEndedHandler()
	{
		// When close-on-purchase is off, the shop simply stays open after the congratulation menu.
		if(mCloseOnPurchase)
		{
			fExitShop();
			return;
		}
	}

	/// <summary>
	/// build the button grid
	/// </summary>
	private void fBuildButtonGrid( List<iOffer> offersToShow)
	{
		foreach(iOffer offer in offersToShow)
		{
			// Matching is by reference, so the same offer object listed twice yields one button
			// and a log line.
			tStoreOfferButton existingButton = fFindExistingButton(offer);
			if(existingButton != null)
			{
				tGame.fLog("tStorePanel.fBuildButtonGrid - duplicate offer.");
				continue;
			}

			// create the button
			GameObject newButtonObject = NGUITools.AddChild(mGrid.gameObject,
				mStoreButtonPrefab.gameObject);
			
			// set the offer
			tStoreOfferButton offerButton
				= newButtonObject.GetComponent<tStoreOfferButton>();
			offerButton.ParentStore = this;
			offerButton.Offer = offer;
		}
		
		// Repositioning once after all buttons are added lays out the grid, and the scroll panel
		// then returns to its start.
		mGrid.Reposition();
		mDraggablePanel.ResetPosition();		
	}
	
	private tStoreOfferButton fFindExistingButton(iOffer offerToFind)
	{
		tStoreOfferButton[] buttons = mGrid.transform.GetComponentsInChildren<tStoreOfferButton>(true);
		foreach(tStoreOfferButton button in buttons)
		{
			if(button.Offer == offerToFind)
			{
				return button;
			}
		}
		return null;
	}
	
	/// <summary>
	/// removes all children from scroll list
	/// </summary>
	private void fClearScrollList()
	{
		mFakeComingSoonPrince.SetActive( false );
		
		//make array of children (because modifying list while iterating is bad)
		Transform[] children = new Transform[mGrid.transform.childCount];
		int childCount = 0;
		foreach(Transform child in mGrid.transform)
		{
			children[childCount++] = child;
		}
		
		foreach(Transform child in children)
		{
			// Detaching first keeps the Reposition below from laying out children whose
			// destruction has not yet happened.
			child.parent = null;
			NGUITools.Destroy(child.gameObject);
		}
		
		mGrid.GetComponent<UIGrid>().Reposition();
	}
	
	private void fExitShop()
	{
		tChartboost.fShowInterstitial("shop");
		
		// Enable the buttons if the menu is closing
		if(tGame.Instance.MenuFramework.fGetCurrentMenu() == eMenuID.None)
		{
			tGame.Instance.MenuFramework.fEnableButtons(true);
		}

		// Resetting the statics means the next store opened without fresh setter calls shows the
		// default Store category and title.
		mSelectedCategoryId = cStoreCategoryId;
		mCloseOnPurchase = false;
		mZOffset = 0f;
		mTitleLocKey = cStoreTitleLocKey;
		
		tGame.Instance.MenuFramework.PopupClose();
	}
}
