// Stand-in for NGUI 2.x's UIInput: keeps the typed text (shown on its label if it has one).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] private string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label != null) label.text = mText;
		}
	}
}
