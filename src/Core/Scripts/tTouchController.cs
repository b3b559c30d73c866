/*
 * Reports a touch when any finger is down and copies only x and y of the first touch into the
 * shared tTouch, so z keeps its earlier value. With no touches, the last position is kept.
 */
using UnityEngine;

public class tTouchController : tInputController
{
	public override bool fTouchDetected()
	{
		if ( Input.touchCount > 0 )
		{
			Touch inputTouch = Input.GetTouch( 0 );	
					
			Vector3 touchPos = mTouch.screenPosition;
			touchPos.x = inputTouch.position.x;
			touchPos.y = inputTouch.position.y;
			mTouch.screenPosition = touchPos;           
			
			return true;
		}
		return false;
	}

	public override Vector3 fTouchScreenPosition()
	{
		return mTouch.screenPosition;
	}
}
