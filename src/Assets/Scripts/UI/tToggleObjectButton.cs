/*
 * On click, activates one object and deactivates another, skipping unassigned ones.
 */
using UnityEngine;

public class tToggleObjectButton : tComponent
{
	#region Member Data
	public GameObject enableObject = null;
	public GameObject disableObject = null;
	#endregion
	
	#region Unity Interface
	public void OnClick()
	{
		if (enableObject != null)
		{
			enableObject.SetActive(true);
		}	
		
		// Deactivation runs last, so one object set in both slots ends inactive.
		if (disableObject != null)
		{
			disableObject.SetActive(false);
		}
	}
	#endregion
}
