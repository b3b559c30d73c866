/*
 * On enable, destroys the object named _fireballRoot if one exists. When _endEvent is set, it also
 * sends Complete upwards after a fixed 0.25 scaled seconds and removes itself.
 */
using UnityEngine;

public class tTutorialCustom_RemoveFlameShield : MonoBehaviour 
{
	private bool _delaying = false;
	private float _delay = 0.25f;
	public bool _endEvent;

	void OnEnable()
	{
		GameObject fireball						= GameObject.Find("_fireballRoot");
		if( fireball != null )
		{
			Destroy( fireball );
		}
		if( _endEvent )
		{
			_delaying = true;
		}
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
