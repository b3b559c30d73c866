/*
 * When the prince enters, destroys _objectToDestroy; once destroyed, it compares equal to null, so
 * later entries do nothing.
 */
using UnityEngine;

public class tTutorialCustom_ObjectDestoryTrigger : MonoBehaviour 
{
	public GameObject _objectToDestroy;
	
	public void OnTriggerEnter(Collider otherObject) 
	{
		if( otherObject.gameObject == tGame.Instance.Prince.gameObject && _objectToDestroy != null )
		{
			Destroy ( _objectToDestroy );		
		}
	}
}
