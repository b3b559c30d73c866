/*
 * Turns a tutorial button's collider on or off. A BoxCollider takes precedence; a SphereCollider
 * is changed only when there is no box.
 */
using UnityEngine;

public class tTutorialObject : MonoBehaviour 
{
	public void SetTutorialButtonTo(bool setTo)
	{
		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		SphereCollider sphereCollider = gameObject.GetComponent<SphereCollider>();
		
		if( boxCollider != null )
		{
			boxCollider.enabled = setTo;
		}
		else if( sphereCollider )
		{
			sphereCollider.enabled = setTo;
		}
	}
}
