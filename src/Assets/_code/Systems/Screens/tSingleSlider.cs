// A screen widget holding one NGUI slider.
using UnityEngine;

public class tSingleSlider : MonoBehaviour
{
	[SerializeField]
	private UISlider mSlider;

	public UISlider fGetUISlider()
	{
		return mSlider;
	}
}
