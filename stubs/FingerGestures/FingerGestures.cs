// Stand-in for FingerGestures 2.x (static FingerGestures): swipe directions, computed from a move vector.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { None, Right, Left, Up, Down }

	public static SwipeDirection GetSwipeDirection(Vector2 dir, float tolerance)
	{
		if (dir == Vector2.zero)
			return SwipeDirection.None;
		dir.Normalize();
		float minDot = Mathf.Clamp01(1.0f - tolerance);
		if (dir.x >= minDot)
			return SwipeDirection.Right;
		if (-dir.x >= minDot)
			return SwipeDirection.Left;
		if (dir.y >= minDot)
			return SwipeDirection.Up;
		if (-dir.y >= minDot)
			return SwipeDirection.Down;
		return SwipeDirection.None;
	}
}
