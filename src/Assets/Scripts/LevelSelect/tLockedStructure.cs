/*
 * Plays the lock's key animation and waits until the unlock clip stops, unless snapping is
 * requested. It then starts an opacity fade with this object as the fade's completion receiver.
 * fStructureFaded sends fLockHasBeenRemoved to the receiver given to fBeginUnlocking, so
 * fBeginUnlocking must be called first.
 */
using UnityEngine;
using System.Collections;

public class tLockedStructure : MonoBehaviour
{
	private const string mKeyUnlockAnimation = "LocknKey_Unlock";

	[SerializeField] private GameObject mKey;

	GameObject mOnCompleteReceiver;
	
	public void fBeginUnlocking(GameObject onCompleteReceiver, bool SnapUnlockAnim)
	{
		mOnCompleteReceiver = onCompleteReceiver;
			
		mKey.animation.Play();
		StartCoroutine(fWaitForAnimation(SnapUnlockAnim));
	}
	
	public void fStructureFaded()
	{
		fLockRemoved();
	}
	
	void fLockRemoved()
	{
		mOnCompleteReceiver.SendMessage("fLockHasBeenRemoved");
	}
	
	IEnumerator fWaitForAnimation(bool SnapUnlockAnim)
	{
		while(mKey.animation.IsPlaying(mKeyUnlockAnimation) && !SnapUnlockAnim)
		{
			yield return null;
		}
		
		GetComponent<tTimedShaderOpacityFade>().fSetCompleteReceiver(gameObject);
		GetComponent<tTimedShaderOpacityFade>().fBeginFading(true);
	}
}
