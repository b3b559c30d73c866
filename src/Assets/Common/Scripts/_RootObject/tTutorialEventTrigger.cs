/*
 * Completes _masterEvent once, the first time the game's Prince stays inside this trigger
 * collider.
 */
using UnityEngine;

public class tTutorialEventTrigger : MonoBehaviour 
{
	public tTutorialEvent _masterEvent;
	private bool _completed;
	
	public void OnTriggerStay(Collider otherObject) 
	{
		if( !_completed && _masterEvent != null && otherObject.gameObject == tGame.Instance.Prince.gameObject )
		{
			_completed = true;
			_masterEvent.Complete();
		}
	}
}
