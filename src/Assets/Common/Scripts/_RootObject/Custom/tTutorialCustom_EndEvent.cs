/*
 * After _delay scaled seconds, sends Complete up the hierarchy and removes itself; Unity logs an
 * error if nothing receives it.
 */
using UnityEngine;

public class tTutorialCustom_EndEvent : MonoBehaviour 
{
	private bool _delaying;
	public float _delay = 0.25f;
	
	void OnEnable()
	{
		_delaying = true;
	}
	
	void Update () 
	{
		if( _delaying )
		{
			_delay -= Time.deltaTime;
			if( _delay < 0f )
			{
				gameObject.SendMessageUpwards("Complete");
				Destroy ( this );
			}
		}
	}
}
