/*
 * Shows a named tutorial after a set delay when the prince enters this trigger, then removes
 * itself.
 */
using UnityEngine;
using System.Collections;

//Trigger to show Tutorial Dialog
public class tTutorialTrigger: MonoBehaviour
{
	[SerializeField]
	private float mTutorialShowDelaySeconds;
	

	[SerializeField]
	private string mTutorialToShow = "Type Tutorial Name Here";
	
	[SerializeField]
	private bool mCheckTutorialFlag = true;

	private bool mHasBeenTriggered = false;
	
	
	//Detect Prince/player colliding with trigger
    public void OnTriggerEnter(Collider mPotentialPlayer)
	{
		if (mPotentialPlayer.gameObject == tGame.Instance.Prince.gameObject && !this.mHasBeenTriggered)
		{
			// The flag is set before the delay starts, so entering again during the wait does not
			// start another coroutine.
			this.mHasBeenTriggered = true;
			this.StartCoroutine(this.fWaitSecondsToShowTutorial());
		}
	}
	
	
	//Display tutorial and destroy this trigger
	public void fShowTutorial()
	{
		tGame.Instance.MenuFramework.TutorialController.fShowTutorial(mTutorialToShow, mCheckTutorialFlag, null, false);
		
		// If the object also carries a tInGameScreen, only this component is removed so the screen
		// stays; otherwise the whole object is destroyed.
		if (this.gameObject.GetComponent<tInGameScreen>())
		{
			Destroy(this);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	private IEnumerator fWaitSecondsToShowTutorial()
	{
		yield return new WaitForSeconds(this.mTutorialShowDelaySeconds);
			
		this.fShowTutorial();
	}
}
