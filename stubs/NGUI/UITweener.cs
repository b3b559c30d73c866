// Stand-in for NGUI 2.x's UITweener: moves a factor 0..1 over `duration` each frame in real time and calls its finished receiver.
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;

	private float mDuration = -1f;
	private float mAmountPerDelta = 1f;
	private float mFactor;

	public float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public Direction direction
	{
		get { return mAmountPerDelta < 0f ? Direction.Reverse : Direction.Forward; }
	}

	/// <summary>
	/// Plays once on a linear factor, while NGUI's UITweener also loops or ping-pongs by its style
	/// and shapes the factor by its easing method, neither of which exists here.
	/// </summary>
	protected virtual void Update()
	{
		mFactor = Mathf.Clamp01(mFactor + amountPerDelta * UpdateRealTimeDelta());
		bool done = duration == 0f || (mFactor >= 1f && mAmountPerDelta > 0f) || (mFactor <= 0f && mAmountPerDelta < 0f);
		Sample(mFactor, done);
		if (!done) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	public void Reset()
	{
		mFactor = mAmountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	protected static T Finish<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
