/*
 * Freezes the prince's input for _delay seconds of scaled game time, then restores it, sends
 * Complete up the hierarchy and removes itself. The prince is found once by the Player tag.
 */
using UnityEngine;

public class tTutorialCustom_DelayAndContinue : MonoBehaviour 
{
	private GameObject prince;
	private bool _delaying;
	public float _delay = 1f;
	
	void OnEnable()
	{
		_delaying = true;
		prince = GameObject.FindGameObjectWithTag("Player");
		prince.GetComponent<tPrinceLogic>().fSetInputEnabled(false);
	}
	
	void Update () 
	{
		if( _delaying )
		{
			_delay -= Time.deltaTime;
			if( _delay < 0f )
			{
				prince.GetComponent<tPrinceLogic>().fSetInputEnabled(true);
				gameObject.SendMessageUpwards("Complete", SendMessageOptions.DontRequireReceiver);
				Destroy ( this );
			}
		}
	}
}
