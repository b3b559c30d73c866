// Stand-in for NGUI 2.x's SpringPanel: springs a panel's local position toward a target, shifting its clip range to match.
using UnityEngine;

public class SpringPanel : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		float delta = UpdateRealTimeDelta();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
		if ((after - target).sqrMagnitude < 0.0001f)
		{
			after = target;
			// The spring settles without raising an onFinished callback, which NGUI's SpringPanel
			// offers.
			enabled = false;
		}
		transform.localPosition = after;
		Vector3 offset = after - before;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			panel.clipRange = new Vector4(cr.x - offset.x, cr.y - offset.y, cr.z, cr.w);
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
