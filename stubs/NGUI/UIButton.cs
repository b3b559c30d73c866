// Stand-in for NGUI 2.x's UIButton: enabled state and default/pressed/disabled colours applied to its target widget.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public Color disabledColor = Color.grey;
	private Color mDefault = Color.white;
	private bool mInit;
	private bool mEnabled = true;

	public Color defaultColor
	{
		get { Init(); return mDefault; }
		set { Init(); mDefault = value; }
	}

	public bool isEnabled
	{
		get
		{
			Collider c = collider;
			return c != null ? c.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
			UpdateColor(value, false);
		}
	}

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mDefault = w.color;
	}

	/// <summary>
	/// The immediate flag is ignored and the colour is set at once, while NGUI's UIButton tweens it
	/// unless immediate is true.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		SetColor(shouldBeEnabled ? defaultColor : disabledColor);
	}

	void SetColor(Color c)
	{
		Init();
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w != null) w.color = c;
	}

	void OnPress(bool isDown)
	{
		if (enabled && isEnabled) SetColor(isDown ? pressed : defaultColor);
	}
}
