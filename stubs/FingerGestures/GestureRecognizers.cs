// Stand-in for FingerGestures 2.x gesture recognizers: the driver (host or test) feeds a gesture through the Raise... methods, which set the properties and raise the events.
using System;
using UnityEngine;

public abstract class GestureRecognizer : MonoBehaviour
{
}

public class TapGestureRecognizer : GestureRecognizer
{
	public float MoveTolerance = 5.0f;
	public Vector2 Position { get; private set; }
	public event Action<TapGestureRecognizer> OnTap;

	public void Raise(Vector2 position)
	{
		Position = position;
		if (OnTap != null)
			OnTap(this);
	}
}

public class LongPressGestureRecognizer : GestureRecognizer
{
	public Vector2 Position { get; private set; }
	public event Action<LongPressGestureRecognizer> OnLongPress;

	public void Raise(Vector2 position)
	{
		Position = position;
		if (OnLongPress != null)
			OnLongPress(this);
	}
}

/// <summary>
/// Nothing here raises the drag events or sets Position and MoveDelta; the FingerGestures
/// recognizer raises them from finger input.
/// </summary>
public class DragGestureRecognizer : GestureRecognizer
{
	public Vector2 Position { get; private set; }
	public Vector2 MoveDelta { get; private set; }
	public event Action<DragGestureRecognizer> OnDragBegin;
	public event Action<DragGestureRecognizer> OnDragMove;
	public event Action<DragGestureRecognizer> OnDragEnd;
}

public class SwipeGestureRecognizer : GestureRecognizer
{
	public float MinDistance = 1.0f;
	public float MinVelocity = 1.0f;
	public float DirectionTolerance = 0.2f;
	public Vector2 StartPosition { get; private set; }
	public Vector2 Move { get; private set; }
	public FingerGestures.SwipeDirection Direction { get; private set; }
	public event Action<SwipeGestureRecognizer> OnSwipe;

	public bool Raise(Vector2 start, Vector2 move, float velocity)
	{
		FingerGestures.SwipeDirection direction = FingerGestures.GetSwipeDirection(move, DirectionTolerance);
		if (move.magnitude < MinDistance || velocity < MinVelocity || direction == FingerGestures.SwipeDirection.None)
			return false;
		StartPosition = start;
		Move = move;
		Direction = direction;
		if (OnSwipe != null)
			OnSwipe(this);
		return true;
	}
}

/// <summary>
/// The pinch events are never raised in this stub, unlike FingerGestures, which raises them from
/// two-finger input.
/// </summary>
public class PinchGestureRecognizer : GestureRecognizer
{
	public event Action<PinchGestureRecognizer> OnPinchBegin;
	public event Action<PinchGestureRecognizer> OnPinchMove;
	public event Action<PinchGestureRecognizer> OnPinchEnd;
}

public class MousePinchGestureRecognizer : PinchGestureRecognizer
{
}
