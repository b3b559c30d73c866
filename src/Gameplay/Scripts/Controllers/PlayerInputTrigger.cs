/*
 * Extends tInputTrigger so that drag-begin and drag-move ray hits are also raised as events
 * carrying the gesture recognizer, after the base handling has run.
 */
using System;

public class PlayerInputTrigger : tInputTrigger
{
    public EventHandler<PlayerInputEvent> OnPlayerDragBegin;
    public EventHandler<PlayerInputEvent> OnPlayerDragMove;
    public EventHandler<PlayerInputEvent> OnDragEnd;

    public class PlayerInputEvent : EventArgs
    {
        public GestureRecognizer source;

        public PlayerInputEvent( GestureRecognizer _source )
        {
            source = _source;
        }
    }
    
    public override void fOnDragBeginRayCollision( DragGestureRecognizer source )
    {
        base.fOnDragBeginRayCollision( source );

        // The null check skips raising when no handler is attached. These are public delegate
        // fields, so outside code can also assign or invoke them directly.
        if (OnPlayerDragBegin != null)
        {
            OnPlayerDragBegin( this, new PlayerInputEvent( source ) );
        }
    }
    
    public override void fOnDragMoveRayCollision( DragGestureRecognizer source )
    {
        base.fOnDragMoveRayCollision( source );

        if (OnPlayerDragMove != null)
        {
            OnPlayerDragMove( this, new PlayerInputEvent( source ) );
        }
    }
}
