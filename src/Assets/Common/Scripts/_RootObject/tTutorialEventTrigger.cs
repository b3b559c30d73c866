using UnityEngine;

public class tTutorialEventTrigger : MonoBehaviour 
{
	public tTutorialEvent _masterEvent;
	
	public void OnTriggerStay(Collider otherObject) 
	{
		if( _masterEvent != null && otherObject.gameObject == tGame.Instance.Prince.gameObject )
		{
			_masterEvent.Complete();
		}
	}
}
