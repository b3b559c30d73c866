// Stand-in for NGUI 2.x's UIWidget: the base of labels and sprites; keeps a colour and alpha (size is the transform's scale).
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}
}
