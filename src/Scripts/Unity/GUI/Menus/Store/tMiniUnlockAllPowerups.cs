/*
 * Confirm popup whose buttons send fPurchaseUnlockAllComplete or fPurchaseCancel to the receiver
 * set by fSetCompleteReceiver and then hide the parent object; the receiver must be set before
 * either button is used.
 */
using UnityEngine;

public class tMiniUnlockAllPowerups: MonoBehaviour
{
	GameObject mPurchaseCompleteReceiver = null;
	
	public void fSetCompleteReceiver(GameObject newReceiver)
	{
		mPurchaseCompleteReceiver = newReceiver;
	}
	
	/// <summary>
	/// Nothing is bought here; the receiver handles the purchase after this message.
	/// </summary>
	private void fPurchaseUnlockAllPowerUps()
	{
		mPurchaseCompleteReceiver.SendMessage("fPurchaseUnlockAllComplete");
		
		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);
	}
	
	private void fCancelPurchase()
	{
		mPurchaseCompleteReceiver.SendMessage("fPurchaseCancel");
		
		//disable all game objects
		gameObject.transform.parent.gameObject.SetActive(false);
	}
}
