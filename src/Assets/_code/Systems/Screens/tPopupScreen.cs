// A popup menu panel: OnClose is called once when the panel is closed (deactivated).
using System;
using UnityEngine;

public class tPopupScreen : MonoBehaviour
{
	public Action OnClose { private get; set; }

	private void OnDisable()
	{
		Action onClose = OnClose;
		OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}
}
