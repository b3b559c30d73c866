// Stand-in for NGUI 2.x's UISlider: keeps sliderValue (0..1), follows a drag along its width, moves its thumb, and reports changes to its receiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public Transform thumb;
	public Vector2 fullSize = new Vector2(200f, 20f);
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	[SerializeField] private float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			if (thumb != null)
			{
				Vector3 p = thumb.localPosition;
				p.x = fullSize.x * v;
				thumb.localPosition = p;
			}
			if (string.IsNullOrEmpty(functionName)) return;
			GameObject target = eventReceiver != null ? eventReceiver : gameObject;
			target.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled) sliderValue += delta.x / fullSize.x;
	}
}
