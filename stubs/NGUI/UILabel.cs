// Stand-in for NGUI 2.x's UILabel: keeps its text, font, colour and effect settings; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] private string mText = "";
	public UIFont font;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;

	public string text
	{
		get { return mText; }
		set { if (value != null) mText = value; }
	}

	public string processedText
	{
		get { return mText; }
	}
}
