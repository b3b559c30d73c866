/*
 * Waits _delay seconds of scaled game time after being enabled, then gives the prince the
 * GemMagnet buff and removes this component.
 */
using UnityEngine;

public class tTutorialCustom_ApplyMagnetBoost : MonoBehaviour 
{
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
				tGame.Instance.BuffController.fApplyBuff(tBuff.tBuffType.GemMagnet, null, tGame.Instance.Prince.gameObject);
				Destroy ( this );		
			}
		}
	}
}
