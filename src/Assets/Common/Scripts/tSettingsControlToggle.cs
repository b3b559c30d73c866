/*
 * Extends the toggle's click by also playing the optional settings scale and position tweens in
 * reverse.
 */
using UnityEngine;

public class tSettingsControlToggle : tToggleButton
{
	public TweenScale 		settingsTweenScale		= null;
	public TweenPosition	settingsTweenPosition	= null;

	public override void OnClick()
	{
		base.OnClick();
		
		if(settingsTweenScale)
		{
			settingsTweenScale.Play(false);
		}
		
		if(settingsTweenPosition)
		{
			settingsTweenPosition.Play(false);
		}
	}
}
