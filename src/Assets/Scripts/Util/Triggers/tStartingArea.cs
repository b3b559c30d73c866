/*
 * Overwrites the velocity of any tDynamicObject entering this trigger with mStartingVelocity.
 */
using UnityEngine;

public class tStartingArea : MonoBehaviour {
	
	public tDynamicObject mPrince;
	public Vector3 mStartingVelocity;
	
	void OnTriggerEnter (Collider info)
	{
		tDynamicObject dynObj = info.gameObject.GetComponent<tDynamicObject>();
		
		if( dynObj != null )
		{
			dynObj.fSetVelocity( mStartingVelocity );
		}
	}
	
}
