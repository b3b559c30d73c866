/*
 * After _delay seconds, equips the sword through the Player-tagged object's tPrinceLogic, then
 * removes this component.
 */
using UnityEngine;

public class tTutorialCustom_SwordEquip : MonoBehaviour 
{
	private GameObject prince;
	private bool _delaying;
	public float _delay = 1f;
	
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
				// The player is looked up only once the delay has run out.
				prince = GameObject.FindGameObjectWithTag("Player");
				prince.GetComponent<tPrinceLogic>().fEquipSword(true);
				Destroy ( this );
			}
		}
	}
}
