/*
 * Each frame, once the player is signed in and owns the royal treatment item, shows the button.
 * The button is never hidden again, and a click opens the offer's description.
 */
using UnityEngine;

public class tRoyalTreatmentIcon : MonoBehaviour
{
	[SerializeField]
	private GameObject mButton;
	
	void Update()
	{
		if (!tGame.Instance.fSignedIn())
			return;
		
		if (!tGame.Instance.Player.PlayerState.Inventory.fSTORE_RoyalTreatmentPresent() || mButton.activeSelf)
			return;
		
		mButton.SetActive(true);
	}
	
	void fOnClick()
	{
		tGame.Instance.MenuFramework.fShowOfferDescription(tInventoryData.fSTORE_GetOffer("Permanent Active PowerUps"));
	}
}
