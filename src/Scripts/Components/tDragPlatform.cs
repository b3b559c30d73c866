/*
 * Tracks whether a collider with tPrinceLogic is inside this trigger, and keeps that collider only
 * if it entered above the platform's pivot.
 */
using UnityEngine;

public class tDragPlatform : MonoBehaviour
{
	bool mPrinceColliding;
	Collider mPrince;
	
	public Collider fGetPrince( )
	{
		return mPrince;
	}
	
	public bool fGetPrinceColliding()
	{
		return mPrinceColliding;
	}
	
	void OnTriggerEnter ( Collider potentialPrince )
	{
		
		if(potentialPrince.GetComponent<tPrinceLogic>())
		{
			mPrinceColliding = true;
			if(potentialPrince.transform.position.y > gameObject.transform.position.y)
			{
				mPrince = potentialPrince;
			}
		}
	}
	
	void OnTriggerExit(Collider potentialPrince)
	{
		if(potentialPrince.GetComponent<tPrinceLogic>())
		{
			// Any prince exit clears both values; overlapping colliders are not counted.
			mPrinceColliding = false;
			mPrince = null;
		}
	}
}
