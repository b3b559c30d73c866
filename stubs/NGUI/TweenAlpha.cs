// Stand-in for NGUI 2.x's TweenAlpha: tweens the alpha of its UIPanel, or else of its widget.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		float alpha = Mathf.Lerp(from, to, factor);
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) { p.alpha = alpha; return; }
		UIWidget w = GetComponentInChildren<UIWidget>();
		if (w != null) w.alpha = alpha;
	}
}
