/*
 * While enabled, forwards every "touch_trigger" message by calling functionName through
 * SendMessage on each listed receiver.
 */
using UnityEngine;
using System.Collections.Generic;
using nMessenger;


public class tSendMessageOnTouch : tComponent {

	public List<GameObject>	eventReceivers;
	public string functionName;

	void OnEnable()
	{
		tMessenger.fAddListener( "touch_trigger", fOnTouchTriggerEvent );
   	}
   	
   	
	void OnDisable()
	{
		tMessenger.fRemoveListener( "touch_trigger", fOnTouchTriggerEvent );
    }
	
	void fOnTouchTriggerEvent()
	{
		foreach(GameObject go in eventReceivers)
		{
			// By default SendMessage logs an error if the receiver has no such method.
			go.SendMessage(functionName);
		}
	}
}
