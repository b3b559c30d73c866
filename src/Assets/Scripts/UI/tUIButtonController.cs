/*
 * Enables or disables every UIButton in a list at once, skipping null entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class tUIButtonController : tComponent {
	
	public List<UIButton> buttonList;
	
	public void fEnableButtons(bool enable)
	{
		foreach(UIButton button in buttonList)
		{
			if (button != null)
			{
				button.isEnabled = enable;
			}
		}
	}
}
