/*
 * Fades a required UIPanel in when fReceiveInput is called and back out once mVisibleTime seconds
 * pass without more input, easing alpha toward the target each frame with the base class's
 * real-time delta.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class tFadeInOutButton : IgnoreTimeScale
{
	[SerializeField] private float mVisibleTime = 5.0f;
	[SerializeField] private float mFadeTime = 0.25f;

	private float mCurrentVelocity = 0.0f;
	private float mTargetAlpha = 0.0f;
	private float mCurrentTime = 0.0f;

	private UIPanel mThisPanel = null;

	void Awake ()
	{
		mThisPanel = GetComponent<UIPanel>();
	}

	public void fReceiveInput()
	{
		// Restarting the countdown keeps the panel shown while input keeps arriving.
		mCurrentTime = 0.0f;
		mTargetAlpha = 1.0f;
	}

	// Update is called once per frame
	void Update ()
	{
		float dt = UpdateRealTimeDelta();

		mCurrentTime += dt;

		if(mCurrentTime >= mVisibleTime)
		{
			mTargetAlpha = 0.0f;
		}

		if(mThisPanel.alpha != mTargetAlpha)
		{
			mThisPanel.alpha = Mathf.SmoothDamp(mThisPanel.alpha, mTargetAlpha, ref mCurrentVelocity, mFadeTime, Mathf.Infinity, dt);
		}
	}
}
