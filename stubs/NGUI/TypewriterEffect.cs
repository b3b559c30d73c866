// Stand-in for the game's customised NGUI TypewriterEffect: reveals its UILabel's text over real time (the game pauses with timeScale 0), then messages its receiver.
using UnityEngine;

public class TypewriterEffect : IgnoreTimeScale
{
	public int charsPerSecond = 40;
	public bool destroyWhenFinished = true;
	private UILabel mLabel;
	private string mText;
	private int mOffset;
	private float mBudget;
	private bool mDone;
	private GameObject mTarget;
	private string mFunction;

	public void fSetOnComplete(GameObject target, string functionName)
	{
		mTarget = target;
		mFunction = functionName;
	}

	public void fResetTypewriter()
	{
		mText = null;
		mOffset = 0;
		mBudget = 0f;
		mDone = false;
	}

	void Update()
	{
		if (mDone) return;
		if (mLabel == null) mLabel = GetComponent<UILabel>();
		if (mLabel == null) return;
		if (mText == null)
		{
			mText = mLabel.processedText;
			mOffset = 0;
			mBudget = 0f;
		}
		mBudget += UpdateRealTimeDelta() * Mathf.Max(1, charsPerSecond);
		int n = (int)mBudget;
		mBudget -= n;
		mOffset = Mathf.Min(mText.Length, mOffset + n);
		mLabel.text = mText.Substring(0, mOffset);
		if (mOffset < mText.Length) return;

		mDone = true;
		if (mTarget != null && !string.IsNullOrEmpty(mFunction))
			mTarget.SendMessage(mFunction, SendMessageOptions.DontRequireReceiver);
		if (destroyWhenFinished) Destroy(this);
	}
}
