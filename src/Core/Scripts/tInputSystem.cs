/*
 * Turns gesture recognizer events into named messenger broadcasts. Awake registers this component
 * on tGame. Start subscribes a handler to each recognizer event and sets the swipe and tap
 * thresholds. Each handler forwards its recognizer to tMessenger under a fixed event name. The
 * touch and mouse pinch recognizers share handlers and so publish the same pinch events, while the
 * second drag recognizer publishes under multi_drag names.
 */
using UnityEngine;
using nMessenger;

public class tInputSystem : MonoBehaviour
{
	public const string cTapEvent = "tap";
	public const string cLongPressEvent = "long_press";
	public const string cDragBeginEvent = "drag_begin";
	public const string cDragMoveEvent = "drag_move";
	public const string cDragEndEvent = "drag_end";
	public const string cSwipeEvent = "swipe";
	public const string cPinchBeginEvent = "pinch_begin";
	public const string cPinchMoveEvent = "pinch_move";
	public const string cPinchEndEvent = "pinch_end";

	public TapGestureRecognizer mTapRecognizer;
	public LongPressGestureRecognizer mLongPressRecognizer;
	public DragGestureRecognizer mDragRecognizer;
	
	public SwipeGestureRecognizer mSwipeRecognizer;
	
	public PinchGestureRecognizer mPinchRecognizer;
	public MousePinchGestureRecognizer mMousePinchRecognizer;
	
	public DragGestureRecognizer mMultiDragRecognizer;

	private void Awake()
	{
		// Because this is set in Awake, the instance is on tGame before the Start methods of
		// objects loaded with the scene run.
		tGame.Instance.InputSystem = this;
	}
	
	/// <summary>
	/// Every recognizer field must be assigned, since each one is dereferenced while subscribing.
	/// </summary>
	void Start()
	{
		mTapRecognizer.OnTap += fOnTapEvent;
		
		mLongPressRecognizer.OnLongPress += fOnLongPressEvent;
		
		mDragRecognizer.OnDragBegin += fOnDragBeginEvent;
		mDragRecognizer.OnDragMove += fOnDragMoveEvent;
		mDragRecognizer.OnDragEnd += fOnDragEndEvent;

		mSwipeRecognizer.OnSwipe += fOnSwipeEvent;

		mPinchRecognizer.OnPinchBegin += fOnPinchBeginEvent;
		mPinchRecognizer.OnPinchMove += fOnPinchMoveEvent;
		mPinchRecognizer.OnPinchEnd += fOnPinchEndEvent;   
		
		mMousePinchRecognizer.OnPinchBegin += fOnPinchBeginEvent;
		mMousePinchRecognizer.OnPinchMove += fOnPinchMoveEvent;
		mMousePinchRecognizer.OnPinchEnd += fOnPinchEndEvent;   
	
		mMultiDragRecognizer.OnDragBegin += fOnMultiDragBeginEvent;
		mMultiDragRecognizer.OnDragMove += fOnMultiDragMoveEvent;
		mMultiDragRecognizer.OnDragEnd += fOnMultiDragEndEvent;

		// Tweak your gesture recognizer settings here.
		
		if ( mSwipeRecognizer != null )
		{
			mSwipeRecognizer.DirectionTolerance = 0.5f;
			mSwipeRecognizer.MinDistance = 100;
			mSwipeRecognizer.MinVelocity = 100;
		}
		
		if ( mTapRecognizer != null )
		{
			mTapRecognizer.MoveTolerance = 30;
		}
	}
	
	// Event Handlers
	
	private void fOnTapEvent( TapGestureRecognizer source )
	{
		tMessenger<TapGestureRecognizer>.fInvoke( cTapEvent, source );
	}
	
	private void fOnLongPressEvent( LongPressGestureRecognizer source )
	{
		tMessenger<LongPressGestureRecognizer>.fInvoke( cLongPressEvent, source );
	}
	
	private void fOnDragBeginEvent( DragGestureRecognizer source )
	{
		tMessenger<DragGestureRecognizer>.fInvoke( cDragBeginEvent, source );
	}
	
	private void fOnDragMoveEvent( DragGestureRecognizer source )
	{
		tMessenger<DragGestureRecognizer>.fInvoke( cDragMoveEvent, source );
	}
	
	private void fOnDragEndEvent( DragGestureRecognizer source )
	{
		tMessenger<DragGestureRecognizer>.fInvoke( cDragEndEvent, source );
	}

	private void fOnSwipeEvent( SwipeGestureRecognizer source )
	{
		tMessenger<SwipeGestureRecognizer>.fInvoke( cSwipeEvent, source );
	}
	
	/// <summary>
	/// Both pinch recognizers call this handler, so a listener cannot tell a touch pinch from a
	/// mouse pinch by the event name.
	/// </summary>
	private void fOnPinchBeginEvent( PinchGestureRecognizer source )
	{
		tMessenger<PinchGestureRecognizer>.fInvoke( cPinchBeginEvent, source );
	}
	
	private void fOnPinchMoveEvent( PinchGestureRecognizer source )
	{
		tMessenger<PinchGestureRecognizer>.fInvoke( cPinchMoveEvent, source );
	}
	
	private void fOnPinchEndEvent( PinchGestureRecognizer source )
	{
		tMessenger<PinchGestureRecognizer>.fInvoke( cPinchEndEvent, source );
	}
	
	/// <summary>
	/// The multi-drag names are literals with no matching constant, so subscribers must spell them
	/// exactly.
	/// </summary>
	private void fOnMultiDragBeginEvent( DragGestureRecognizer source )
	{
		tMessenger<DragGestureRecognizer>.fInvoke( "multi_drag_begin", source );
	}
	
	private void fOnMultiDragMoveEvent( DragGestureRecognizer source )
	{
		tMessenger<DragGestureRecognizer>.fInvoke( "multi_drag_move", source );
	}
	
	private void fOnMultiDragEndEvent( DragGestureRecognizer source )
	{
		tMessenger<DragGestureRecognizer>.fInvoke( "multi_drag_end", source );
	}	
}
