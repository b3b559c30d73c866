/*
 * Runs one step of a tutorial sequence and reports back when it is finished. RunEvent can show a
 * text tutorial first and wait _delayTime real seconds. RunEventActions then sets up the step by
 * _selectedEventType: it hijacks a button, arms a trigger, starts a timer or runs a custom object,
 * and shows an indicator pointer. Complete leads to TerminateEvent, which undoes that set-up,
 * spawns _affirmation and calls EventComplete on the sequence given to RunEvent.
 */
using UnityEngine;

public class tTutorialEvent : MonoBehaviour 
{
	public enum eventType
	{
		Tap,
		Trigger,
		Wait,
		Custom
	}

	public eventType _selectedEventType;
	
	public string _promptButtonName;
	public string _promptIndicatorName;
	public string _promptTriggerName;
	public string _customObjectName;

	private GameObject _promptButton = null;
	private GameObject _promptIndicator = null;
	private GameObject _promptTrigger = null;
	private GameObject _customObject = null;
	private tTutorialSequence _masterSequence;

	public string _textTutorialName;
	public float _yOffset;
	public float _waitTime;

	/// <summary>
	/// -999 marks that no Wait timer is running.
	/// </summary>
	private float _endTime = -999f;

	private bool _delaying = false;
	public float _delayTime = 2;
	private float _delayEndTime;

	public GameObject _affirmation;

	public bool _infinteLife = true;
	public float _textLifeOverride = 3f;

	void Update () 
	{
		// These timers use real time, so they ignore Time.timeScale. For example, _waitTime 3 set
		// at 10 s completes on the first frame at or after 13 s, and the sentinel then stops it
		// from firing again.
		if( _selectedEventType == eventType.Wait  && _endTime != -999f && Time.realtimeSinceStartup >= _endTime )
		{
			Complete();
			_endTime = -999f;
		}
		if( _delaying && Time.realtimeSinceStartup >= _delayEndTime )
		{
			_delaying = false;
			RunEventActions();
		}
	}

	public void RunEvent(tTutorialSequence masterSequence )
	{
		// With a text tutorial, the actions wait: _delayTime 2 at 5 s runs them on the first
		// Update at or after 7 s.
		if( _textTutorialName != string.Empty )
		{
			tGame.Instance.MenuFramework.TutorialController.fShowTutorial (_textTutorialName, false, _yOffset, _infinteLife);
			// BroadcastMessage with default options logs an error unless something in the
			// controller's hierarchy has OverrideCurrentShowtime.
			tGame.Instance.MenuFramework.TutorialController.gameObject.BroadcastMessage("OverrideCurrentShowtime", _textLifeOverride);
			_delayEndTime 					= Time.realtimeSinceStartup + _delayTime;
			_delaying 						= true;

		}
		else
		{
			RunEventActions();
		}

		_masterSequence = masterSequence;
	}

	public void RunEventActions()
	{
		if( _selectedEventType == eventType.Tap )
		{
			if( _promptButtonName != string.Empty )
			{
				// An empty name skips the lookup and keeps whatever reference the field already
				// holds.
				_promptButton = GameObject.Find(_promptButtonName);
			}
			
			if( _promptButton != null )
			{
				// The hijack component gets this event as its master, and tTutorialObject turns
				// the button's collider on.
				tTutorialButtonHijack buttonHijack		= _promptButton.AddComponent("tTutorialButtonHijack") as tTutorialButtonHijack;
				buttonHijack._masterEvent				= this;
				_promptButton.GetComponent<tTutorialObject>().SetTutorialButtonTo(true);
			}
			else
			{
				Debug.LogError("No Prompt Button Assigned");
			}
		}
		else if( _selectedEventType == eventType.Trigger )
		{
			if( _promptTriggerName != string.Empty )
			{
				_promptTrigger = GameObject.Find(_promptTriggerName);
			}
			
			if( _promptTrigger != null )
			{
				_promptTrigger.AddComponent("tTutorialEventTrigger");
				_promptTrigger.GetComponent<tTutorialEventTrigger>()._masterEvent = this;
			}
			else
			{
				Debug.LogError("No Prompt Trigger Assigned");
			}
		}
		else if( _selectedEventType == eventType.Wait )
		{
			// Wait needs no scene objects: Update completes it once real time reaches _endTime,
			// and it shows no indicator.
			_endTime = Time.realtimeSinceStartup + _waitTime;
		}
		else if( _selectedEventType == eventType.Custom )
		{
			if( _customObjectName != string.Empty )
			{
				_customObject = GameObject.Find(_customObjectName);
			}
			
			if( _customObject != null )
			{
				_customObject.GetComponent<tTutorialCustomObject>()._masterEvent = this;
				_customObject.GetComponent<tTutorialCustomObject>().Run();
			}
			else
			{
				Debug.LogError("No Prompt Button Assigned");
			}
		}
		
		if( _selectedEventType != eventType.Wait )
		{
			if( _promptIndicatorName != string.Empty )
			{
				_promptIndicator = GameObject.Find(_promptIndicatorName);	
			}
			
			if( _promptIndicator != null )
			{		
				// The indicator must have a child named Pointer, which stays visible until
				// TerminateEvent hides it.
				GameObject pointer						= _promptIndicator.transform.FindChild("Pointer").gameObject;
				pointer.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Reverses RunEventActions for the current type: it removes the added hijack or trigger
	/// component, turns the button collider off and hides the pointer before notifying the
	/// sequence. Custom objects are left untouched.
	/// </summary>
	private void TerminateEvent()
	{
		if( _selectedEventType == eventType.Tap )
		{
			if( _promptButton != null )
			{
				Destroy(_promptButton.GetComponent<tTutorialButtonHijack>());
				_promptButton.GetComponent<tTutorialObject>().SetTutorialButtonTo(false);
			}
			else
			{
				Debug.LogError("No Prompt Button Assigned");
			}
		}
		if( _selectedEventType == eventType.Trigger )
		{
			if( _promptTrigger != null )
			{
				Destroy(_promptTrigger.GetComponent<tTutorialEventTrigger>());
			}
			else
			{
				Debug.LogError("No Prompt Trigger Assigned");
			}
		}

		if( _selectedEventType != eventType.Wait )
		{
			if( _promptIndicator != null )
			{
				GameObject pointer						= _promptIndicator.transform.FindChild("Pointer").gameObject;
				pointer.SetActive(false);		
			}
		}
		if( _affirmation != null )
		{
			Instantiate(_affirmation, tGame.Instance.Prince.gameObject.transform.position, Quaternion.identity);
		}
		_masterSequence.EventComplete();
	}

	public void Complete()
	{
		TerminateEvent();
	}

	/// <summary>
	/// Deactivating and then reactivating the custom object runs OnDisable and OnEnable again on
	/// its enabled components.
	/// </summary>
	public void Reset()
	{
		_customObject.SetActive(false);
		_customObject.SetActive(true);
	}
}
