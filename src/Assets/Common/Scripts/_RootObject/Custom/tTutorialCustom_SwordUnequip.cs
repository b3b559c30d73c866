/*
 * Unequips the player's sword as soon as this component is enabled; with _endEvent set, it also
 * sends Complete upwards a quarter second later.
 */
using UnityEngine;

public class tTutorialCustom_SwordUnequip : MonoBehaviour 
{
	private GameObject prince;
	private bool _delaying = false;
	private float _delay = 0.25f;
	public bool _endEvent;
	
	void OnEnable()
	{
		prince = GameObject.FindGameObjectWithTag("Player");
		
		prince.GetComponent<tPrinceLogic>().fEquipSword(false);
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
