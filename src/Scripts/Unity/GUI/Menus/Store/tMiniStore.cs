/*
 * Chooses at start between a limited-deal view and the normal purchase view, picking the deal at
 * random.
 */
using System;
using UnityEngine;

public class tMiniStore: MonoBehaviour
{
	[SerializeField]
	GameObject mPurchaseContainer;

	[SerializeField]
	GameObject mLimitedDealContainer;

	[SerializeField]
	UISprite mLimitedDealBonusItem;

	bool mShowSpecialOffer;

	public void fPurchaseItem()
	{
	}

	private void Start()
	{
		// fRandomizeSpecialOffer can only set the flag to true; it starts as false.
		fRandomizeSpecialOffer();

		if (mShowSpecialOffer)
		{
			//no need for the purchase container
			mLimitedDealContainer.SetActive(true);
			mLimitedDealBonusItem.spriteName = "splash_button_prime";
		}
		else
		{
			//no need for the offer container
			mPurchaseContainer.SetActive(true);
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	private void fRandomizeSpecialOffer()
	{
		// The integer Range excludes 100, so values 51 to 99 show the deal: 49 chances out of 100.
		int random = UnityEngine.Random.Range(0, 100);
		
		if (random > 50)
		{
			mShowSpecialOffer = true;
		}
	}
	
	#region Callbacks
	public void fPurchaseResponse(tGameServer.tResponseArgs args)
	{
	}
	#endregion
}
