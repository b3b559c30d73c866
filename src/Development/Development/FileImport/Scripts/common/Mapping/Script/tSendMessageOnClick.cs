/*
 * On click, sends the message named functionName to eventReceiver.
 */
using System.Xml.Serialization;
using UnityEngine;

public class tSendMessageOnClick : tComponent
{
	public GameObject eventReceiver		= null;
	public string functionName			= null;

	void OnClick()
	{
		eventReceiver.SendMessage(functionName);
	}
}
