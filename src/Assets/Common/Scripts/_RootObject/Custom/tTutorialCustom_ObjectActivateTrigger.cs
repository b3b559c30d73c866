/*
 * One-shot trigger: when the prince enters, sets _objectToActivate active or inactive as _setTo
 * says and destroys this trigger's whole GameObject.
 */
using UnityEngine;

public class tTutorialCustom_ObjectActivateTrigger : MonoBehaviour 
{
	public GameObject _objectToActivate;
	public bool _setTo;
	
	public void OnTriggerEnter(Collider otherObject) 
	{
		if( otherObject.gameObject == tGame.Instance.Prince.gameObject && _objectToActivate != null )
		{
			_objectToActivate.SetActive( _setTo );
			Destroy ( gameObject );
		}
	}
}
