// Stand-in for NGUI 2.x's TweenColor: tweens the colour of its widget.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	/// <summary>
	/// Only a UIWidget is tinted; NGUI also tints a Light or material.
	/// </summary>
	public Color color
	{
		get
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			return w != null ? w.color : Color.black;
		}
		set
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return Finish(comp, duration);
	}
}
