// Stand-in for NGUI 2.x's UICheckbox: keeps isChecked, toggles on OnClick and sends functionName(bool) to its receiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	[SerializeField] private bool mChecked = true;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			bool was = mChecked;
			mChecked = value;
			if (was == value || string.IsNullOrEmpty(functionName)) return;
			GameObject target = eventReceiver != null ? eventReceiver : gameObject;
			target.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
