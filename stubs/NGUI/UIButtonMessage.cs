// Stand-in for NGUI 2.x's UIButtonMessage: on a click (or a press, as its trigger says) sends functionName(gameObject) to its target (or itself).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// NGUI's Trigger also has mouse-over, mouse-out, release and double-click values, but only
	/// these two exist here.
	/// </summary>
	public enum Trigger { OnClick, OnPress }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isDown)
	{
		if (isDown && trigger == Trigger.OnPress) Send();
	}

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject to = target != null ? target : gameObject;
		to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
