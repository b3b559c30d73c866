using UnityEngine;

public class tTutorialButtonHijack : MonoBehaviour {
	
	//This will be useful when several buttons are set to compleat one event and not all buttons are pressed, yet the event is completed 
	public tTutorialEvent _masterEvent;
	
	public void OnClick()
	{
		//instead of calling complete in the Event, we will have to all it here
		_masterEvent.Complete();		
	}
}
