/*
 * On click, plays the scale and position tweens backward, but only when both have fully finished
 * forward.
 */
using UnityEngine;

public class tReverseTweenOnTouch : tComponent
{
	public TweenScale			tweenScale;
	public TweenPosition		tweenPosition;

	public void OnClick()
    {
        if(tweenScale.tweenFactor == 1.0f && tweenPosition.tweenFactor == 1.0f)
        {
		    tweenScale.Play(false);
		    tweenPosition.Play(false);
		}
    }
}
