// A tScreenButton for one inventory item type.
using UnityEngine;

public class tInventoryItemButton : tScreenButton
{
	[SerializeField]
	private string mItemType;

	public string fGetItemType()
	{
		return mItemType;
	}
}
