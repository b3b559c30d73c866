/*
 * Builds the pre-game boost grid from the player's gem-cost boost offers, sorted by a fixed item
 * order, and marks each button as locked or unlocked and as affordable or not. On start it opens
 * the unlock tutorial popup if one is due, shows the menu if any boost is unlocked, or otherwise
 * starts the level timer directly. Clicking an owned boost toggles its highlight. An unowned boost
 * is bought with gems through the server or with cash through a confirm dialog, and a successful
 * purchase refreshes the buttons and highlights the bought boost. Update keeps affordability and
 * the gem label in step with the balance, and fCloseBoostMenu consumes and applies every
 * highlighted boost before unpausing the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Class that lists the boosts the user has access to on the boost menu.  This class should
/// be attached to the GameObject that contains the grid of boost buttons.
/// </summary>
public class tBoostMenuController : MonoBehaviour
{
    #region constants
    /// <summary>
    /// Offer type passed to the store query in fGetBoostInventory; only offers of this type become
    /// buttons.
    /// </summary>
    private const string cBoostCategory = "PreGameGemCostBoosts";
	#endregion

	#region Serialized Variables

	/// <summary>
	/// Cloned once per offer by fBuildButtonGrid; each clone is named after this prefab plus the
	/// offer id.
	/// </summary>
	[SerializeField]
	private tBoostMenuOfferButton mButtonTemplatePrefab; //template to use when creating buttons
	
	[SerializeField]
	private UIGrid mGrid; //grid to fill with buttons
	
	/// <summary>
	/// Enabled by fShowBoostMenu to start the entry animation.
	/// </summary>
	[SerializeField]
	private TweenPosition mEnterTween;
	
	/// <summary>
	/// Enabled at the very end of fCloseBoostMenu, after boosts are applied and the level timer has
	/// started.
	/// </summary>
	[SerializeField]
	private TweenPosition mExitTween;
	
	/// <summary>
	/// Shown whenever fShowBoostMenu opens the menu.
	/// </summary>
	[SerializeField]
	private GameObject mCloseButton;
    #endregion
	
	#region Private Variables

    /// <summary>
    /// Shows the gem balance; written in Start and again whenever Update sees the count change.
    /// </summary>
    [SerializeField]
    private UILabel mGemBalance;
    /// <summary>
    /// Looked up once in Start and used by fApplyBoost to switch on the starFinder boost.
    /// </summary>
    private tStarFinderController mStarFinderController;
    /// <summary>
    /// Offers last fetched by fGetBoostInventory, already in display order; Update walks it to
    /// refresh affordability.
    /// </summary>
    private List<iOffer> _boostList = new List<iOffer>();
    private bool mUnlockNewBoost;
    /// <summary>
    /// Enabled only when the entry tween completes and no tutorial event is active.
    /// </summary>
    public Collider playButton;
    /// <summary>
    /// While true, fEnterTweenComplete leaves playButton disabled.
    /// </summary>
    public bool _tutorialEventActive = false;
    /// <summary>
    /// Last gem count seen, so Update refreshes buttons only on frames where the balance actually
    /// changed.
    /// </summary>
    private uint _gemCount;
	#endregion
	
	#region Public Functions

    /// <summary>
    /// Owned boosts (item count above zero) only toggle their highlight, which marks them for use
    /// in fCloseBoostMenu. Unowned ones take a purchase path chosen by whether the offer has a cash
    /// cost.
    /// </summary>
    public void fOfferClicked(tBoostMenuOfferButton clicked)
    {
        if (tGame.Instance.Player.PlayerState.Inventory.fGetItemCount(clicked.Offer.InventoryItemId) > 0)
        {
            clicked.IsHighlighted = !clicked.IsHighlighted;
        }
        else
        {
            //need to purchase boost, with either CASH or GEMS
            if (string.IsNullOrEmpty(clicked.Offer.CashCost)) //offer does not have cash cost treat as gem-based
            {
                // Gem path: fAttemptPurchase checks the balance locally, then goes to the server
                // or to the not-enough-gems menu.
                fAttemptPurchase(clicked, clicked.Offer);
            }
            else //offer has cash cost treat as cash-based
            {
                // Cash path: the confirm dialog reports back through fConfirmResponse.
                fOpenPurchaseMenu(clicked.Offer);
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid before the tween starts so lock and affordability states are current, then
    /// pauses the scene half a second later via fWaitThenPause.
    /// </summary>
    public void fShowBoostMenu()
    {
        fGetBoostInventory();
        mEnterTween.enabled = true;
        mCloseButton.SetActive(true);
        StartCoroutine(fWaitThenPause());
    }

    /// <summary>
    /// Runs after the entry animation and re-enables the play button unless a tutorial event is
    /// holding it.
    /// </summary>
    public void fEnterTweenComplete()
    {
        if (_tutorialEventActive == false)
        {
            playButton.enabled = true;
        }
    }
	
	#endregion
	
	#region Unity Inspector Functions
	
	#endregion
	
	#region Unity API Functions
	/// <summary>
	/// Builds the grid once to learn whether any boost is unlocked, then picks one of three paths.
	/// A due boost tutorial takes priority: the scene pauses and the unlock popup opens, and that
	/// popup later calls fShowBoostMenu itself. Otherwise the menu shows if something is unlocked,
	/// or the level timer starts at once because there is nothing to choose.
	/// </summary>
	void Start()
	{
        mStarFinderController = FindObjectOfType(typeof(tStarFinderController)) as tStarFinderController;

        bool boostUnlocked = fGetBoostInventory();

        string boostItemId;
        string boostFlag;
        if (tGame.Instance.MiscTable.fNeedToShowThisBoostTutorial(out boostItemId, out boostFlag))
        {
            StartCoroutine(fWaitThenPause());
            tGame.Instance.MenuFramework.ChangePopupMenu(eMenuID.BoostUnlock);
        }
        else if (boostUnlocked)
        {
            fShowBoostMenu();
        }
        else
        {
            tGame.Instance.Scene.fStartLevelTimer();
        }

        // Seeds the cached count so the first Update sees no change and does not redo the
        // affordability pass.
        _gemCount = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
        mGemBalance.text = _gemCount.ToString();
	}

    /// <summary>
    /// On a balance change, buttons that report IsLocked or HasCount keep their state, and the rest
    /// are greyed or restored by comparing their gem cost to the new balance. For example, at 50
    /// gems a 60-gem boost turns grey and comes back once the balance reaches 60.
    /// </summary>
    void Update()
    {
        uint gemCount = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
        if (_gemCount != gemCount)
        {
            _gemCount = gemCount;
            foreach (iOffer offer in _boostList)
            {
                tBoostMenuOfferButton boostButton = fFindExistingButton(offer);
                // A null button means no button in the grid holds this offer reference.
                if (boostButton == null || boostButton.IsLocked || boostButton.HasCount)
                {
                    continue;
                }

                if (offer.GemCost <= _gemCount)
                {
                    boostButton.fSetCanAfford(true);
                }
                else
                {
                    boostButton.fSetCanAfford(false);
                }
            }

            mGemBalance.text = _gemCount.ToString();
        }
    }

	/// <summary>
	/// Stops a pending fWaitThenPause so it cannot pause the scene after this menu is gone.
	/// </summary>
	void OnDestroy()
	{
	    StopAllCoroutines();
	}
	
	#endregion
	
	#region My Functions
	/// <summary>
	/// Get the inventory items that are consumables and create buttons for them
	/// </summary>
	/// <returns>Returns true if anything got unlocked</returns>
    private bool fGetBoostInventory()
    {
        // The grid is emptied first so repeated calls, such as Start followed by fShowBoostMenu,
        // do not stack buttons.
        fClearScrollList(); //clear out the grid elements

        //make sure we were called in the right place
        tLevelStats stats = tGame.Instance.CurrentSceneStats;
        // Without scene stats no grid is built and nothing counts as unlocked, so Start falls back
        // to starting the level timer unless a tutorial is due.
        if (stats == null)
        {
            return false;
        }

        _boostList = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GetOffersByType(cBoostCategory);
        //order the list based on boost sort order
        _boostList.Sort((iOffer aOffer, iOffer bOffer) =>
                        {
                            int aIndex = fGetBoostSortIndex(aOffer);
                            int bIndex = fGetBoostSortIndex(bOffer);
                            // Indexes stay within 0 to 5, so the difference gives ascending order;
                            // items with no listed index (0) come first.
                            return aIndex - bIndex;
                        });

        fBuildButtonGrid(_boostList); //build the button grid that will hold all boosts
        return fSetButtonsLockedAndReportAnyUnlocked();
    }

    /// <summary>
    /// Fixed display order for known boosts; for example gemMagnet (1) sorts before fireShield (5).
    /// </summary>
    private int fGetBoostSortIndex(iOffer offer)
    {
        switch (offer.InventoryItemId)
        {
            case "gemMagnet":
                return 1;
            case "starFinder":
                return 2;
            case "swiftGuide":
                return 3;
            case "ezTime":
                return 4;
            case "fireShield":
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Asks the misc table about each button's item id, inactive buttons included, and enables or
    /// disables the button to match. Returns true if at least one button is unlocked.
    /// </summary>
    private bool fSetButtonsLockedAndReportAnyUnlocked()
    {
        bool anyUnlocked = false;
        tBoostMenuOfferButton[] children = mGrid.transform.GetComponentsInChildren<tBoostMenuOfferButton>(true);
        foreach (tBoostMenuOfferButton button in children)
        {
            bool unlocked = tGame.Instance.MiscTable.fBoostUnlocked(button.Offer.InventoryItemId);
            button.fSetEnabled(unlocked);
            if (unlocked)
            {
                anyUnlocked = true;
            }
        }
        return anyUnlocked;
    }

    private void fShowInfo()
    {
        tGame.Instance.MenuFramework.ChangeTo(eMenuID.BoostsDesc);
    }

    /// <summary>
    /// Children are copied to an array first because unparenting them while iterating the transform
    /// would change the collection being walked.
    /// </summary>
    private void fClearScrollList()
    {
        // copy the list of children first
        Transform[] children = new Transform[mGrid.transform.childCount];
        int i = 0; // keep counter
        foreach (Transform child in mGrid.transform)
            children[i++] = child;
        // remove them all, safe for iteration
        foreach (Transform child in children)
        {
            // Unparenting takes the child out of the grid at once, so Reposition and the lookups
            // in fBuildButtonGrid stop finding it before Unity's deferred Destroy removes the
            // object.
            child.parent = null;
            NGUITools.Destroy(child.gameObject);
        }

        //reposition the grid
        mGrid.GetComponent<UIGrid>().Reposition();
    }

	/// <summary>
	/// Creates one button per offer under the grid, links it to this menu and its offer, and sets
	/// its affordable state from the current gem balance. The grid is repositioned once at the end.
	/// </summary>
	private void fBuildButtonGrid(List<iOffer> offersToShow)
	{
		//go through the offers to show and create a button for each
		foreach(iOffer offer in offersToShow)
		{
            //first check if we already have a button for this offer, there should never be again
		    tBoostMenuOfferButton button = fFindExistingButton(offer);
            // Matching is by offer reference, so the same offer object listed twice yields one
            // button and a log entry.
            if(button != null)
			{
				tGame.fLog("tBoostMenuController.fBuildButtonGrid - duplicate offer.");
                continue;
			}
			
			//no existing button, create one
			GameObject newGameObj = NGUITools.AddChild(mGrid.gameObject, mButtonTemplatePrefab.gameObject);
			button = newGameObj.GetComponent<tBoostMenuOfferButton>();
			
			button.ParentMenu = gameObject; //set parent to button is hooked up to this menu
            button.Offer = offer;

			newGameObj.name = mButtonTemplatePrefab.gameObject.name +" "+ button.Offer.OfferId;
			
            //if user can't afford boost, grey it out
            if (offer.GemCost <= tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount())
            {
                button.fSetCanAfford(true);	
            }
            else
            {
                button.fSetCanAfford(false);
            }
		}
		
		mGrid.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// Linear scan over all buttons, inactive ones included, comparing Offer by reference; returns
	/// null when none matches.
	/// </summary>
	private tBoostMenuOfferButton fFindExistingButton(iOffer offerToFind)
	{
		tBoostMenuOfferButton[] children = mGrid.transform.GetComponentsInChildren<tBoostMenuOfferButton>(true);
		foreach(tBoostMenuOfferButton component in children)
		{
			if(component.Offer == offerToFind)
			{
				return component;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Called after purchases: reassigning each button's own Offer reruns its setter, then locks
	/// are re-evaluated from the misc table.
	/// </summary>
	private void fUpdateBoostInventory()
	{
		tBoostMenuOfferButton[] children = mGrid.transform.GetComponentsInChildren<tBoostMenuOfferButton>(true);
        foreach (tBoostMenuOfferButton button in children)
		{
			// Force summary text to update
            button.Offer = button.Offer;
        }
        fSetButtonsLockedAndReportAnyUnlocked();
	}
	
	/// <summary>
	/// Waits 0.5 seconds, then pauses the scene; fCloseBoostMenu and OnDestroy stop it so the pause
	/// cannot land after closing.
	/// </summary>
	private IEnumerator fWaitThenPause()
	{
		yield return new WaitForSeconds(0.5f);		
		tGame.Instance.fSetScenePaused(true);
	}

	//make call to server to purchase powerup
	private void fAttemptPurchase(tBoostMenuOfferButton button, iOffer offer)
	{
		if (offer == null)
		{
			return;
		}
		
        // The balance is checked locally before contacting the server; a shortfall fires an
        // out-of-gems analytics event and opens the not-enough-gems menu instead.
        if (offer.GemCost <= tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount())
		{
			// The server answers asynchronously; the lambda carries the clicked button through to
			// fPurchaseBoost.
			tGame.Instance.Player.PlayerState.Inventory.fSTORE_PurchaseOfferWithGems(offer, (serverArgs) =>
            {
                fPurchaseBoost(button, serverArgs);
            });
		}
		else
		{
			tAnalytics.fFireEvent(tAnalytics.eEventType.Messages, new tAnalytics.tStep(tAnalytics.eMessageStep.OutOfGems));
			tGame.Instance.MenuFramework.ChangeTo(eMenuID.NotEnoughGems);
		}
		
	}

    //callback for boost purchase response from server
    private void fPurchaseBoost(tBoostMenuOfferButton button, tGameServer.tResponseArgs args)
    {
        // A failed, null or differently typed response falls through and leaves the buttons
        // untouched.
        tGameServer.tPurchaseResponseArgs serverResponse = args as tGameServer.tPurchaseResponseArgs;
        if (serverResponse != null && serverResponse.Succeeded)
        {
            //happy path, track the purchase
            iOffer offer = serverResponse.Offer;
            // A null offer skips analytics, but the grid is still refreshed and the button
            // highlighted below.
            if (offer != null)
            {
                if (!string.IsNullOrEmpty(offer.CashCost))
                {
                    tAnalytics.fFireEvent(tAnalytics.eEventType.BoostGained, new tAnalytics.tStep(offer.InventoryItemId), tAnalytics.fCreateTags(
                                                                                                        "cost", offer.CashCost,
                                                                                                        "source", "buy",
                                                                                                        "currency", "cash",
                                                                                                        "count", offer.Count));
                }
                else
                {
                    tAnalytics.fFireEvent(tAnalytics.eEventType.BoostGained, new tAnalytics.tStep(offer.InventoryItemId), tAnalytics.fCreateTags(
                                                                                                    "cost", offer.GemCost,
                                                                                                    "source", "buy",
                                                                                                    "currency", "gem",
                                                                                                    "count", offer.Count));
                }
            }
            // The refresh comes before highlighting so the button reflects the newly bought item.
            fUpdateBoostInventory();

            // Highlighting marks the just-bought boost for use when the menu closes.
            if (button != null)
            {
                button.IsHighlighted = true;
            }
        }
    }
	
	private void fOpenPurchaseMenu(iOffer offerToPurchase)
	{
        // The dialog calls fConfirmResponse with the offer and the purchase outcome.
        tGame.Instance.MenuFramework.fShowPurchaseConfirm(offerToPurchase, fConfirmResponse);
	}

    private void fConfirmResponse(iOffer confirmedOffer, ePurchaseStatus purchaseStatus)
    {
        if (purchaseStatus != ePurchaseStatus.Purchase) //not a congrats screen, do nothing
        {
            return;
        }
        
        //bring up boost congrats menu
        tGame.Instance.MenuFramework.fShowPurchaseCongratsMenu(confirmedOffer, "Store_PurchaseCongrats_Desc", null);
        
        //update the selected boost
        fUpdateBoost(confirmedOffer);
    }

    /// <summary>
    /// The button is found by offer reference after the refresh; if none matches, an error is
    /// logged and nothing is highlighted.
    /// </summary>
    private void fUpdateBoost(iOffer offer)
    {
        fUpdateBoostInventory(); //refresh buttons

        tBoostMenuOfferButton newButton = fFindExistingButton(offer);
        if (newButton == null)
        {
            tGame.fError("tBoostMenuController.fConfirmResponse - missing button for offer [" + offer.OfferId + "]");
            return;
        }

        //any cash purchase should immediately activate
        newButton.IsHighlighted = true;
    }
	
	/// <summary>
	/// Stops the pending pause and disables every button. For each highlighted button it consumes
	/// the item, applies its effect, reports its achievement and fires a BoostUsed event. Only
	/// after that does it unpause the scene, start the level timer and run the exit tween.
	/// </summary>
	private void fCloseBoostMenu()
	{
		StopAllCoroutines();
		tBoostMenuOfferButton[] children = mGrid.transform.GetComponentsInChildren<tBoostMenuOfferButton>(true);
		
		foreach(tBoostMenuOfferButton component in children)
		{
            component.fSetEnabled(false); //make sure it can't change again after we have applied it

			//if the boost is selected (blue), activate it
			if(component.IsHighlighted)
			{
                tGame.Instance.Player.PlayerState.Inventory.fConsumeItem(component.Offer.InventoryItemId);
				fApplyBoost(component.Offer.InventoryItemId);
                fGiveAchievement(component.Offer.InventoryItemId);

			    tAnalytics.fFireEvent(
			        tAnalytics.eEventType.BoostUsed,
			        new tAnalytics.tStep(component.Offer.InventoryItemId),
			        new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats)
			        );
			}
		}
		
		tGame.Instance.fSetScenePaused(false);
		tGame.Instance.Scene.fStartLevelTimer();
		mExitTween.enabled = true;
	}

    /// <summary>
    /// Maps the five known boost ids to achievement ids; any other id leaves the id empty and
    /// reports nothing.
    /// </summary>
    private void fGiveAchievement(string boostInventoryItemId)
    {
        string achievementId = string.Empty;
        switch (boostInventoryItemId)
        {
            case "gemMagnet":
                achievementId = "ACHIEVEMENT_ID_GEM_MAGNET";
                break;
            case "fireShield":
                achievementId = "ACHIEVEMENT_ID_FIRE_SHIELD";
                break;
            case "ezTime":
                achievementId = "ACHIEVEMENT_ID_EZ_TIME";
                break;
            case "starFinder":
                achievementId = "ACHIEVEMENT_ID_STAR_FINDER";
                break;
            case "swiftGuide":
                achievementId = "ACHIEVEMENT_ID_SWIFT_GUIDE";
                break;
            default:
                break;
        }
        
        if (!string.IsNullOrEmpty(achievementId))
        {
            tGameCenter.fReportAchievement(achievementId);
        }
    }

    /// <summary>
    /// Only starFinder and swiftGuide have an effect here; every other id, gemMagnet, ezTime and
    /// fireShield included, only logs a warning.
    /// </summary>
    private void fApplyBoost(string boostId)
    {
        switch (boostId)
        {
            case "starFinder":
                mStarFinderController.fEnableStarFinder();
                break;
            case "swiftGuide":
                // swiftGuide needs a tPathMarkerManager on the Prince object; without one, nothing
                // is initialized.
                tPathMarkerManager markerManager = tGame.Instance.Prince.GetComponent<tPathMarkerManager>();
                if (markerManager != null)
                {
                    markerManager.fInitialize();
                }
                break;
            default:
            {
                tGame.fWarning("tBoostMenuController.fApplyBoost - unsupported boost [" + boostId + "]");
                break;
            }
        }
    }
	#endregion
}
