/*
 * Extra volume for a tTutorialCustom_ResetTrigger: the prince entering it starts the master's
 * reset and failure just as the master's own trigger does, unless a reset is already running.
 */
using UnityEngine;

public class tTutorialCustom_ResetSubTrigger : MonoBehaviour 
{
	public tTutorialCustom_ResetTrigger _masterTrigger;
	
	public void OnTriggerEnter(Collider otherObject) 
	{
		if( _masterTrigger != null && otherObject.gameObject == tGame.Instance.Prince.gameObject && !_masterTrigger._resetting )
		{
			_masterTrigger._resetting = true;
			_masterTrigger._resetTimer = _masterTrigger._resetDelay;
			_masterTrigger.Failed();
		}
	}
}
