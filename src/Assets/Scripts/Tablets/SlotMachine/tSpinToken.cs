/*
 * Shows the time left until the next spin token as HH:MM:SS inside a localized format string, and
 * rewrites the label every second because TextUpdate always returns a one-second delay.
 */
using UnityEngine;
using System;
using System.Collections;

public class tSpinToken : MonoBehaviour
{
	[SerializeField] private UILabel mLabel;
	
	[SerializeField] private string mLocKey = string.Empty;
	
	private void Start()
  	{	
		StartCoroutine(fCoroutineTextUpdate(TextUpdate()));
	}
	
	private IEnumerator fCoroutineTextUpdate(float secondsTillUpdate)
	{
		while (true)
		{		
		yield return new WaitForSeconds(secondsTillUpdate);

		secondsTillUpdate = TextUpdate();
		}
	}
	
	private float TextUpdate()
	{
		double seconds = tGame.Instance.Player.PlayerState.Inventory.fSTORE_SecondsRemainingUntilSpinToken();
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		// Only the hours part of the span is used, so 90061 seconds (1 day 1:01:01) prints as
		// 01:01:01.
		string str = string.Format("{0:D2}:{1:D2}:{2:D2}",t.Hours, 
                        t.Minutes, 
                        t.Seconds);
		mLabel.text =  string.Format( Localization.Localize(mLocKey), str );
		
		mLabel.font = tGameData.Instance.GetCurrentLanguageFont();
		
		return 1f;
	}
}
