// Stand-in for NGUI 2.x's UICamera: the touch state the game reads (a press leaves lastHit on the pressed object's collider), and driver calls (Click/Press/Drag) that deliver NGUI's events.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static readonly List<UICamera> mList = new List<UICamera>();

	public static Vector2 lastTouchPosition = Vector2.zero;
	public static RaycastHit lastHit;
	public static UICamera current;
	public static GameObject fallThrough;
	public static GameObject genericEventHandler;

	void Awake()
	{
		mList.Add(this);
		if (current == null) current = this;
	}

	void OnDestroy()
	{
		mList.Remove(this);
		if (current == this) current = mList.Count > 0 ? mList[0] : null;
	}

	/// <summary>
	/// NGUI's UICamera has no such drivers; it raises these events from its own raycasts.
	/// </summary>
	public static void Click(GameObject go)
	{
		Notify(go, "OnClick", null);
	}

	public static void Press(GameObject go, bool isDown, Vector2 position)
	{
		lastTouchPosition = position;
		lastHit = new RaycastHit { collider = Reachable(go) ? go.collider : null };
		Notify(go, "OnPress", isDown);
	}

	public static void Drag(GameObject go, Vector2 delta)
	{
		lastTouchPosition += delta;
		Notify(go, "OnDrag", delta);
	}

	static bool Reachable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.GetComponent<Collider>();
		if (c != null && !c.enabled) return false;
		UIButton b = go.GetComponent<UIButton>();
		return b == null || b.isEnabled;
	}

	static void Notify(GameObject go, string funcName, object arg)
	{
		if (!Reachable(go)) go = fallThrough;
		if (go != null) go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
		// The generic handler is messaged even when no target is reached; NGUI messages it only
		// beside an active target.
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
	}
}
