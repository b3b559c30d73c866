/*
 * Runs a tutorial as an ordered chain of child objects, each carrying a tTutorialEvent. On enable
 * it collects the children and sorts them by name, turns off tutorial buttons under the named UI
 * roots, and starts the first event, passing itself so the chain can be advanced. Each
 * EventComplete call starts the next event. After the last one it turns the buttons back on, hides
 * the blocker panel, closes the tutorial and sets IsComplete.
 */
using UnityEngine;
using System.Collections.Generic;

public class tTutorialSequence : MonoBehaviour
{
	[SerializeField]
	public UIRootsNames[] _uiRootsNames;
		
	List<GameObject> _tutorialEvents;
	GameObject[] _uiRoots;
	bool _complete = false;
	int _eventIndex;

	public bool IsComplete{get{return _complete;}}

	void OnEnable(){
		//Gather Event List
		createEventList();
		//Event Index set up
		_eventIndex = 0;
		InitializeSequence();
		GameObject lTutorialBlocker = GameObject.Find("Panel (Tutorial Blocker)");
		if (lTutorialBlocker != null)
		{
			lTutorialBlocker.SetActive(true);
		}
	}

	public void InitializeSequence()
	{
		//Gather UI Roots Reference
		_uiRoots = new GameObject[_uiRootsNames.Length];
		for(int i = 0; i < _uiRootsNames.Length; i++)
		{
			// An entry with a null name leaves a null slot in _uiRoots, and both broadcast loops
			// skip it.
			if(_uiRootsNames[i].uiRootName != null)
			{
				_uiRoots[i] = GameObject.Find(_uiRootsNames[i].uiRootName);
			}
		}					
		//Crude hide button events
		for(int i = 0; i < _uiRoots.Length; i++)
		{
			GameObject obj = _uiRoots[i];
			if(obj != null)
			{
				// RequireReceiver makes Unity log an error if nothing under this root handles
				// SetTutorialButtonTo.
				obj.BroadcastMessage( "SetTutorialButtonTo", false, SendMessageOptions.RequireReceiver);
			}
		}

		//Start the first event forward.
		if(_tutorialEvents[0].GetComponent<tTutorialEvent>() != null)
		{
			_tutorialEvents[0].GetComponent<tTutorialEvent>().RunEvent(this);
		}else
		{
			Debug.LogError("Tutorial Event needs tTutorialEvent component!");
		}	
	}

	void createEventList()
	{
		_tutorialEvents = new List<GameObject>();
		for( int i = 0; i < gameObject.transform.childCount; i++)
		{
			_tutorialEvents.Add(gameObject.transform.GetChild(i).gameObject);
		}
		
		// Order comes from string comparison of the names, not from hierarchy order, so "Step 10"
		// sorts before "Step 2" unless the numbers are zero-padded.
		_tutorialEvents.Sort(delegate(GameObject a, GameObject b){
		    return string.Compare(a.name, b.name);
		});
	}

	public void EventComplete()
	{
		_eventIndex++;
		
		if(_tutorialEvents.Count > _eventIndex)
		{
			if(_tutorialEvents[_eventIndex].GetComponent<tTutorialEvent>() != null)
			{
				_tutorialEvents[_eventIndex].GetComponent<tTutorialEvent>().RunEvent(this);
			}else
			{
				Debug.LogError("Tutorial Event needs tTutorialEvent component!");
			}
		}else
		{		
			//Turn everything back on, cause the tutorial is over.
			for(int i = 0; i < _uiRoots.Length; i++)
			{
				GameObject obj = _uiRoots[i];
				if(obj != null)
				{
					obj.BroadcastMessage( "SetTutorialButtonTo", true, SendMessageOptions.RequireReceiver);
				}
			}
			GameObject lTutorialBlocker = GameObject.Find("Panel (Tutorial Blocker)");
			if (lTutorialBlocker != null)
			{
				lTutorialBlocker.SetActive(false);
			}
			
			tGame.Instance.MenuFramework.TutorialController.fCloseTutorial(false);
			
			_complete = true;
		}
	}
		
	[System.Serializable]
	public class UIRootsNames
	{
		public string uiRootName;
	}
}
