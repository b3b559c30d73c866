/*
 * Relays a gem pickup to the assigned counter; with no counter set, the call does nothing.
 */
using UnityEngine;

public class tTutorialCustom_Gem : MonoBehaviour 
{
	public tTutorialCustom_GemCounter _master;
	
	public void TutorialGemCollected()
	{
		if( _master != null )
		{
			_master.GemCounter();
		}
	}
}
