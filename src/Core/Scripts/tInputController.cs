/*
 * Base input source that owns one tTouch, which subclasses update inside fTouchDetected and expose
 * through pTouch.
 */
using UnityEngine;

public abstract class tInputController : IInputController
{
	public tTouch mTouch;

	public tInputController()
	{
		mTouch = new tTouch();
	}

	public tTouch pTouch
	{
		get { return mTouch; }
	}

	public abstract bool fTouchDetected();
	public abstract Vector3 fTouchScreenPosition();
}
