/*
 * Plain holder for a screen position, which defaults to zero.
 */
using UnityEngine;

public class tTouch
{
	public Vector3 screenPosition;
		
	public tTouch()
	{
		screenPosition = Vector3.zero;
	}

	public tTouch( Vector3 screen_position )
	{
		screenPosition = screen_position;
	}
}
