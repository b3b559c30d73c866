/*
 * Holds a reward view's two labels and sprite; setting Text writes one string to both labels and
 * skips any label that is unassigned.
 */
using UnityEngine;

public class tGenericReward : MonoBehaviour
{
	[SerializeField]
	public UILabel _textLabel;

	[SerializeField]
	public UILabel _textDropLabel;

	[SerializeField]
	public UISprite _sprite;
	
	public string Text
	{
		set
		{
			if (_textLabel != null)
			{
				_textLabel.text = value;
			}

			if (_textDropLabel != null)
			{
				_textDropLabel.text = value;
			}
		}
	}

	public UISprite Sprite
	{
		get
		{
			return _sprite;
		}
	}
}
