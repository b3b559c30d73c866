/*
 * On click, turns one button group off and another on; either may be unassigned.
 */
using UnityEngine;

public class tToggleButton : tComponent
{
	#region Member Data
	public tUIButtonController disableButtons = null;
	public tUIButtonController enableButtons = null;
	#endregion
	
	#region Unity Interface
	public virtual void OnClick()
	{
		if (disableButtons != null)
		{
			disableButtons.fEnableButtons(false);
		}	
		
		// Enabling runs second, so a group assigned to both ends up enabled.
		if (enableButtons != null)
		{
			enableButtons.fEnableButtons(true);
		}
	}
	#endregion
	
}
