// Stand-in for NGUI 2.x's UIAtlas: keeps its sprite list, material and coordinate mode.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public enum Coordinates { Pixels, TexCoords }

	[System.Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();
	public Material spriteMaterial;
	public Coordinates coordinates = Coordinates.Pixels;

	public void MarkAsDirty()
	{
	}
}
