// Stand-in for NGUI 2.x's UIButtonMessage: on its trigger event sends functionName(gameObject) to its target (or itself).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void OnHover(bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
	}

	void OnPress(bool isDown)
	{
		if (enabled && ((isDown && trigger == Trigger.OnPress) || (!isDown && trigger == Trigger.OnRelease))) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		if (!includeChildren)
		{
			to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in to.GetComponentsInChildren<Transform>())
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
