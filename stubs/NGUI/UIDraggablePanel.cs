// Stand-in for NGUI 2.x's UIDraggablePanel: the scrolled content's bounds, its momentum, and a reset to the starting position.
using UnityEngine;

public class UIDraggablePanel : IgnoreTimeScale
{
	public Vector3 currentMomentum = Vector3.zero;
	private bool mHasStart;
	private Vector3 mStartPosition;

	void Start()
	{
		Remember();
	}

	void Remember()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPosition = transform.localPosition;
	}

	public Bounds bounds
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			if (widgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			foreach (UIWidget w in widgets)
			{
				Vector3 half = w.transform.lossyScale * 0.5f;
				Vector3 a = transform.InverseTransformPoint(w.transform.position - half);
				Vector3 b = transform.InverseTransformPoint(w.transform.position + half);
				min = Vector3.Min(min, Vector3.Min(a, b));
				max = Vector3.Max(max, Vector3.Max(a, b));
			}
			Bounds r = new Bounds(min, Vector3.zero);
			r.Encapsulate(max);
			return r;
		}
	}

	/// <summary>
	/// This returns to the position seen at Start, whereas NGUI's ResetPosition drags the content
	/// to the top-left of its bounds.
	/// </summary>
	public void ResetPosition()
	{
		Remember();
		currentMomentum = Vector3.zero;
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		Vector3 offset = mStartPosition - transform.localPosition;
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			panel.clipRange = new Vector4(cr.x - offset.x, cr.y - offset.y, cr.z, cr.w);
		}
	}
}
