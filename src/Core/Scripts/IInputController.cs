/*
 * Input source: the current touch, whether one happened, and its screen position.
 */
using UnityEngine;

public interface IInputController
{
	tTouch pTouch { get; }

	bool fTouchDetected();
	Vector3 fTouchScreenPosition();
}
