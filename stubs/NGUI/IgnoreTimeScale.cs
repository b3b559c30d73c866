// Stand-in for NGUI 2.x's IgnoreTimeScale: a base behaviour that measures real (unscaled) time between its updates.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	private float mLast = -1f;

	protected virtual void OnEnable()
	{
		mLast = Time.realtimeSinceStartup;
	}

	protected float UpdateRealTimeDelta()
	{
		float now = Time.realtimeSinceStartup;
		if (mLast < 0f) mLast = now;
		float delta = Mathf.Max(0f, now - mLast);
		mLast = now;
		return delta;
	}
}
