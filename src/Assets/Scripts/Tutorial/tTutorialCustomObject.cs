/*
 * Tutorial step helper. Run shows objectToActivate; Complete hides it, completes _masterEvent and
 * removes this component; Reset forwards a Reset message to both objects while keeping the
 * component.
 */
using UnityEngine;

public class tTutorialCustomObject : MonoBehaviour 
{
	public tTutorialEvent _masterEvent;
	public GameObject objectToActivate;
	
	public void Run()
	{		
		if(objectToActivate != null)
		objectToActivate.SetActive(true);
	}
	
	public void Complete()
	{
		if(objectToActivate != null)
			objectToActivate.SetActive(false);
		
		_masterEvent.Complete();

		Destroy(this);
	}
	
	public void Reset()
	{
		if(objectToActivate != null)
		objectToActivate.BroadcastMessage("Reset");
		if( _masterEvent)
			_masterEvent.SendMessage("Reset");
		//do not remove this component
	}
	
}
