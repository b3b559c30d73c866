// Stand-in for NGUI 2.x's UIButtonTween: on a click plays the tweens of its group on the target object.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;

	void OnClick()
	{
		if (enabled) Play(true);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		foreach (UITweener tw in go.GetComponents<UITweener>())
			if (tw.tweenGroup == tweenGroup) tw.Play(forward);
	}
}
