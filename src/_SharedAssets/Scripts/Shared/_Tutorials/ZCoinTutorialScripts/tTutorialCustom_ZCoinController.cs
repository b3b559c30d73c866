/*
 * Freezes time while the coin tutorial is up. EndTutorial broadcasts the deactivate message,
 * restores time scale to 1 and destroys itself.
 */
using UnityEngine;

public class tTutorialCustom_ZCoinController : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
	{	
		Time.timeScale = 0.0f;	
	}	

	public void EndTutorial() 
	{
        tGame.Instance.MenuFramework.gameObject.BroadcastMessage("CustomZCoinTutorialDeactivate", SendMessageOptions.RequireReceiver);
		Time.timeScale = 1.0f;	
		Destroy(gameObject);
	}
	
}
