// A button on a tScreen: its click is sent up to the screen's fOnClickEvent with the button.
using UnityEngine;

public class tScreenButton : MonoBehaviour
{
	[SerializeField]
	private string mButtonId;

	public string fGetButtonId()
	{
		return mButtonId;
	}

	private void OnClick()
	{
		SendMessageUpwards("fOnClickEvent", this, SendMessageOptions.DontRequireReceiver);
	}
}
