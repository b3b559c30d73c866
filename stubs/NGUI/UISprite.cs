// Stand-in for NGUI 2.x's UISprite and UISlicedSprite: keep their atlas and sprite name; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}
