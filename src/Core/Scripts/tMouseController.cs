/*
 * Reports a touch while the left mouse button is held and copies the mouse position into the
 * shared touch. After release, the last position is kept.
 */
using UnityEngine;

public class tMouseController : tInputController
{
	public override bool fTouchDetected()
	{
		if( Input.GetMouseButton( 0 ) )
		{
			mTouch.screenPosition = Input.mousePosition;
			return true;
		}
			
		return false;
	}
	
	public override Vector3 fTouchScreenPosition()
	{
		return mTouch.screenPosition;
	}
}
