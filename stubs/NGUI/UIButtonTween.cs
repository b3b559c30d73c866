// Stand-in for NGUI 2.x's UIButtonTween: on its trigger plays the tweens of its group on the target object.
using AnimationOrTween;
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool includeChildren = false;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Play(true);
	}

	void OnHover(bool isOver)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnHover || (trigger == Trigger.OnHoverTrue && isOver) || (trigger == Trigger.OnHoverFalse && !isOver))
			Play(isOver);
	}

	void OnPress(bool isDown)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnPress || (trigger == Trigger.OnPressTrue && isDown) || (trigger == Trigger.OnPressFalse && !isDown))
			Play(isDown);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		Direction dir = forward ? playDirection : (Direction)(-(int)playDirection);
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			if (dir == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				if (resetOnPlay) tw.Reset();
				tw.Play(dir == Direction.Forward);
			}
			tw.eventReceiver = eventReceiver;
			tw.callWhenFinished = callWhenFinished;
		}
	}
}
