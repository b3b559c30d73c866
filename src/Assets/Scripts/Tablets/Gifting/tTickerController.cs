/*
 * Cycles a label through a list of localization keys. Each message is played forward on the alpha
 * tween, held for mDisplayPeriod seconds, then played in reverse. After that the next key is
 * shown, wrapping to the first after the last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tTickerController : MonoBehaviour
{
	[SerializeField] private UILabel mUILabel;
	[SerializeField] private TweenAlpha mTextTweenAlpha;
	[SerializeField] private List<string> mLocMessages;
	private int mIndex;
	[SerializeField] private float mDisplayPeriod = 3f;
	
	protected virtual void Start()
	{
		mIndex = -1;
		fShowNextMessage();
	}
	
	protected virtual void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	private void OnLocalize(Localization locComponent)
	{
		fSetText(mLocMessages[mIndex]);
	}
	
	private void fOnTweenComplete()
	{
		switch(mTextTweenAlpha.direction)
		{
		case AnimationOrTween.Direction.Forward:
			StartCoroutine(fWaitThenFadeOutMessageRoutine());
			break;
		case AnimationOrTween.Direction.Reverse:
			fShowNextMessage();
			break;
		}
	}
	
	private void fShowNextMessage()
	{
		if(mLocMessages.Count == 0)
		{
			return;
		}
		
		// Start sets mIndex to -1 so the first call lands on 0; with three keys the order is 0, 1,
		// 2, 0, and so on.
		mIndex = ++mIndex % mLocMessages.Count;
		fSetText(mLocMessages[mIndex]);
		mTextTweenAlpha.Play(true);
	}
	
	private void fSetText(string loc)
	{
		mUILabel.text = Localization.Localize(loc);
		mUILabel.font = tGameData.Instance.GetCurrentLanguageFont();
	}

	private IEnumerator fWaitThenFadeOutMessageRoutine()
	{
		yield return new WaitForSeconds(mDisplayPeriod);
		mTextTweenAlpha.Play(false);
	}
}
