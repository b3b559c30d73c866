/*
 * Pauses the scene while the screen exists and builds one offer button for the "Magic Refills"
 * store offer where a placeholder sprite sits. It unpauses the scene again when the screen is
 * destroyed. Clicking the offer needs network access and authentication, then goes through the
 * purchase confirm menu and the congrats menu. The depletion notification is cleared and the popup
 * closed only after the congrats menu ends.
 */
using UnityEngine;

public class tOnMagicDepletedScreen : MonoBehaviour 
{

    [SerializeField]
    private UISprite mButtonPosition;

    [SerializeField]
    private tBoostMenuOfferButton mButtonTemplatePrefab;

	public void fUseRefill()
	{
		tGame.Instance.Scene.fSetMagicDepletionNotification(false);
	}

    private void Start()
    {
        tGame.Instance.fSetScenePaused(true);

        iOffer offer = tInventoryData.fSTORE_GetOffer("Magic Refills");
        
        GameObject cloned = NGUITools.AddChild(gameObject, mButtonTemplatePrefab.gameObject);

        tBoostMenuOfferButton clonedButton = cloned.GetComponent<tBoostMenuOfferButton>();

        // The clone gets this screen as its parent menu and the offer, so clicks are handled with
        // that offer.
        clonedButton.ParentMenu = gameObject;
        clonedButton.Offer = offer;
        
        // The position is copied from the placeholder before its sprite is destroyed below.
        cloned.transform.position = mButtonPosition.transform.position;

        // Destroying the UISprite component removes only the sprite; the placeholder GameObject
        // stays in the hierarchy.
        Destroy(mButtonPosition);
    }

    private void OnDestroy()
    {
        if (tGame.Instance != null)
        {
            // Pairs with the pause set in Start.
            tGame.Instance.fSetScenePaused(false);
        }
    }
    
    private void fOfferClicked(tBoostMenuOfferButton clicked)
    {
        if (tGame.Instance.fInternetReachableAndAuthenticated() == false)
        {
            tGame.Instance.MenuFramework.fShowInfoDialog("Error_Request_NetworkUnreachable", "Button_Ok");
            return;
        }
        
        tGame.Instance.MenuFramework.fShowPurchaseConfirm(clicked.Offer, fConfirmResponse);
    }

    private void fRequestMagic()
    {
        tGame.Instance.MenuFramework.fShowMiniFriendSelector(true);
    }

    private void fConfirmResponse(iOffer confirmedOffer, ePurchaseStatus purchaseStatus)
    {
        // Any status other than Purchase ends the flow here, so no refill is applied and the popup
        // stays open.
        if (purchaseStatus != ePurchaseStatus.Purchase)
        {
            return;
        }
        
        tGame.Instance.MenuFramework.fShowPurchaseCongratsMenu(confirmedOffer, "Store_PurchaseCongrats_Desc", fCongratsEndedHandler);
    }

    private void fCongratsEndedHandler()
    {
        // The refill is applied before the popup closes, once the congrats menu has finished.
        fUseRefill();

        tGame.Instance.MenuFramework.PopupClose();
    }

}
