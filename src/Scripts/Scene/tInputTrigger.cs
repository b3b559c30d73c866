/*
 * Base component for anything the touch caster can hit. tTouchCaster raycasts each gesture and
 * calls the matching virtual f...RayCollision method here, which by default forwards to one of
 * nine handler delegates. Awake fills every delegate with an empty lambda so the calls need no
 * null checks, and OnDestroy clears them. Subclasses override the virtual methods, as tButton,
 * tFlingable and tInputTriggerLogic do, or outside code attaches handlers through the public
 * properties. The required Collider doubles as the switch for input.
 */
using System;
using UnityEngine;

/// <summary>
/// A generic UI/InGame interface. Allows direct touch interactions with the
/// image it is placed on.
/// </summary>
[RequireComponent(typeof(Collider))]
public class tInputTrigger : MonoBehaviour
{
    /// <summary>
    /// Serialized with a default of true; this class only stores it and exposes it through
    /// UsesMagic.
    /// </summary>
    [SerializeField]
    private bool mUsesMagic = true;

    //--------------------------------------------------------------------------
    public tInputTrigger()
    {

    }

    //--------------------------------------------------------------------------
    public class tInputTriggerEventArgs : EventArgs
    {
        //----------------------------------------------------------------------
        private GestureRecognizer mGestureRecognizer;

        //----------------------------------------------------------------------
        public tInputTriggerEventArgs(GestureRecognizer gestureRecognizer)
        {
            // The recognizer is null for plain touch and release calls, which have no gesture
            // recognizer behind them.
            mGestureRecognizer = gestureRecognizer;
        }

        //----------------------------------------------------------------------
        public GestureRecognizer GestureRecognizer
        {
            get { return mGestureRecognizer; }
        }
    }

    //--------------------------------------------------------------------------
    public bool InputEnabled
    {
        // A disabled collider is not hit by the caster's raycasts, so a trigger with input off
        // receives no gesture calls at all.
        get { return collider.enabled; }
        set { collider.enabled = value; }
    }

    public bool UsesMagic
    {
        get { return mUsesMagic; }
        set { mUsesMagic = value; }
    }

    //--------------------------------------------------------------------------
    private event EventHandler<tInputTriggerEventArgs> mOnTouchHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnTouchReleaseHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnTapHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnLongPressHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnDragBeginHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnDragMoveHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnDragEndHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnSwipeHandlers;
    private event EventHandler<tInputTriggerEventArgs> mOnSwipeAcrossHandlers;

    /// <summary>
    /// These properties expose the private events with get and set, so outside code can read,
    /// replace or combine a whole delegate list. Assigning through a setter replaces every handler,
    /// including the empty one from Awake; use += to add a handler.
    /// </summary>
    public EventHandler<tInputTriggerEventArgs> OnTouchHandlers
    {
        get { return mOnTouchHandlers; }
        set { mOnTouchHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnTouchReleaseHandlers
    {
        get { return mOnTouchReleaseHandlers; }
        set { mOnTouchReleaseHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnTapHandlers
    {
        get { return mOnTapHandlers; }
        set { mOnTapHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnLongPressHandlers
    {
        get { return mOnLongPressHandlers; }
        set { mOnLongPressHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnDragBeginHandlers
    {
        get { return mOnDragBeginHandlers; }
        set { mOnDragBeginHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnDragMoveHandlers
    {
        get { return mOnDragMoveHandlers; }
        set { mOnDragMoveHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnDragEndHandlers
    {
        get { return mOnDragEndHandlers; }
        set { mOnDragEndHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnSwipeHandlers
    {
        get { return mOnSwipeHandlers; }
        set { mOnSwipeHandlers = value; }
    }

    public EventHandler<tInputTriggerEventArgs> OnSwipeAcrossHandlers
    {
        get { return mOnSwipeAcrossHandlers; }
        set { mOnSwipeAcrossHandlers = value; }
    }

    //--------------------------------------------------------------------------
    protected virtual void Awake()
    {
        // Each field is replaced, not combined, so handlers added before Awake are lost.
        // Subclasses that override Awake must call base.Awake, or these delegates stay null when
        // first invoked.
        mOnTouchHandlers = (a, b) => { };
        mOnTouchReleaseHandlers = (a, b) => { };
        mOnTapHandlers = (a, b) => { };
        mOnLongPressHandlers = (a, b) => { };
        mOnDragBeginHandlers = (a, b) => { };
        mOnDragMoveHandlers = (a, b) => { };
        mOnDragEndHandlers = (a, b) => { };
        mOnSwipeHandlers = (a, b) => { };
        mOnSwipeAcrossHandlers = (a, b) => { };
    }

    //--------------------------------------------------------------------------
    protected virtual void OnDestroy()
    {
        // Drops the references to all subscribers once the object is gone; subclass overrides must
        // call base.OnDestroy to keep this.
        mOnTouchHandlers = null;
        mOnTouchReleaseHandlers = null;
        mOnTapHandlers = null;
        mOnLongPressHandlers = null;
        mOnDragBeginHandlers = null;
        mOnDragMoveHandlers = null;
        mOnDragEndHandlers = null;
        mOnSwipeHandlers = null;
        mOnSwipeAcrossHandlers = null;
    }

    //--------------------------------------------------------------------------
    protected virtual void Start()
    {

    }

    //--------------------------------------------------------------------------
    protected virtual void Update()
    {

    }

    //--------------------------------------------------------------------------
    protected virtual void FixedUpdate()
    {

    }

    //--------------------------------------------------------------------------
    protected virtual void OnDrawGizmos()
    {

    }

    //--------------------------------------------------------------------------
    public virtual void fOnTouchRayCollision()
    {
        // Called by tTouchCaster when a touch hits this collider; no recognizer exists for a plain
        // touch, so null is passed.
        mOnTouchHandlers(this, new tInputTriggerEventArgs(null));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnTouchReleaseRayCollision()
    {
        mOnTouchReleaseHandlers(this, new tInputTriggerEventArgs(null));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnTapRayCollision(TapGestureRecognizer source)
    {
        // Gesture methods pass the caster's recognizer through so handlers can read its position
        // or movement.
        mOnTapHandlers(this, new tInputTriggerEventArgs(source));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnLongPressRayCollision(LongPressGestureRecognizer source)
    {
        mOnLongPressHandlers(this, new tInputTriggerEventArgs(source));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnDragBeginRayCollision(DragGestureRecognizer source)
    {
        mOnDragBeginHandlers(this, new tInputTriggerEventArgs(source));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnDragMoveRayCollision(DragGestureRecognizer source)
    {
        // Called for each drag-move report whose current position lies over this trigger; moving
        // off it stops these calls, with no drag-end sent here.
        mOnDragMoveHandlers(this, new tInputTriggerEventArgs(source));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnDragEndRayCollision(DragGestureRecognizer source)
    {
        mOnDragEndHandlers(this, new tInputTriggerEventArgs(source));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnSwipeRayCollision(SwipeGestureRecognizer source)
    {
        // Called when a swipe's start position is over this trigger; the swipe-across call is then
        // not made for the same swipe.
        mOnSwipeHandlers(this, new tInputTriggerEventArgs(source));
    }

    //--------------------------------------------------------------------------
    public virtual void fOnSwipeAcrossRayCollision(SwipeGestureRecognizer source)
    {
        // Called only when the swipe started on no trigger but the straight line from its start to
        // its end crosses this one.
        mOnSwipeAcrossHandlers(this, new tInputTriggerEventArgs(source));
    }
}
