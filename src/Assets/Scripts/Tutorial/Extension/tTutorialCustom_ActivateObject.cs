using UnityEngine;

public class tTutorialCustom_ActivateObject : MonoBehaviour {
	//once the tutorial hits this event, we activate the referenced object
	public GameObject _objectToActivate;
	
	//configure how long to wait us activating this object once the tutorial reaches the event
	public float _delay;
	private float _timer;
	
	void OnEnable()
	{
		if(_delay <= 0)
		{
			_objectToActivate.SetActive(true);
			Destroy(this);
		}
		else
		{
			_timer = _delay;
		}
	}
	
	void Update () {
		_timer -= Time.deltaTime;
		
		if(_timer < 0)
		{
			_objectToActivate.SetActive(true);
			Destroy(this);
		}
	
		
	}
}
