/*
 * Shows or hides one object when it receives the coin tutorial activate and deactivate messages.
 */
using UnityEngine;

public class tTutorialCustom_ZCoinTutorial : MonoBehaviour 
{
	public GameObject gameObjectToActivate;
	
	public void CustomZCoinTutorialActivate() 
	{
		gameObjectToActivate.SetActive(true);
	}
	
	public void CustomZCoinTutorialDeactivate() 
	{
		gameObjectToActivate.SetActive(false);
	}
	
}
