// Shows the platform's games screen (Android); there is no platform screen here, so it logs.
using UnityEngine;

public static class ReactUtility
{
	public static void ShowAndroidGameAlert()
	{
		Debug.Log("ReactUtility: ShowAndroidGameAlert");
	}
}
