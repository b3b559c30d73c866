/*
 * Trigger that reacts to swipes through two single delegates set by outside code: one for swipes
 * that start on the trigger and one for swipes that only cross it. Other gestures still go through
 * the base class's handler delegates.
 */
using UnityEngine;

/// <summary>
/// A generic extention of tInputTrigger, allowing clients to hook up
/// to input events with delegates.
/// </summary>
public class tInputTriggerLogic : tInputTrigger
{
    //--------------------------------------------------------------------------
    public delegate void OnSwipeEventDelegate(
        SwipeGestureRecognizer gestureRecognizer);

    //--------------------------------------------------------------------------
    private OnSwipeEventDelegate mOnSwipeInTriggerDelegate;
    private OnSwipeEventDelegate mOnSwipeAcrossTriggerDelegate;

    //--------------------------------------------------------------------------
    public void fSetSwipeOriginatedInTriggerDelegate(OnSwipeEventDelegate d)
    {
        // Replaces any earlier delegate rather than adding to it; passing null turns the callback
        // off.
        mOnSwipeInTriggerDelegate = d;
    }

    //--------------------------------------------------------------------------
    public void fSetSwipeAcrossTriggerDelegate(OnSwipeEventDelegate d)
    {
        mOnSwipeAcrossTriggerDelegate = d;
    }

    //--------------------------------------------------------------------------
    public override void fOnSwipeRayCollision(SwipeGestureRecognizer gestureRecognizer)
    {
        // Unlike the base methods, these overrides do not raise OnSwipeHandlers or
        // OnSwipeAcrossHandlers, so handlers attached there never run on this class.
        if (mOnSwipeInTriggerDelegate != null)
        {
            mOnSwipeInTriggerDelegate(gestureRecognizer);
        }
    }

    //--------------------------------------------------------------------------
    public override void fOnSwipeAcrossRayCollision(SwipeGestureRecognizer gestureRecognizer)
    {
        if (mOnSwipeAcrossTriggerDelegate != null)
        {
            mOnSwipeAcrossTriggerDelegate(gestureRecognizer);
        }
    }
}
