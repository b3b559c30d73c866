/*
 * Opens or closes _gate by message on each enable, according to _setTo.
 */
using UnityEngine;

public class tTutorialCustom_ToggleGate : MonoBehaviour 
{
	public GameObject _gate;
	public bool _setTo;
	
	void OnEnable()
	{
		if( _setTo )
		{
			_gate.SendMessage("fOpen");
		}
		else
		{
			_gate.SendMessage("fClose");
		}
	}
}
