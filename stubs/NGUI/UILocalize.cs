// Stand-in for NGUI 2.x's UILocalize: sets its label's text from the localization key on Start and on OnLocalize.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	void Start()
	{
		Apply();
	}

	void OnLocalize(Localization loc)
	{
		Apply();
	}

	void Apply()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = Localization.Localize(key);
	}
}
