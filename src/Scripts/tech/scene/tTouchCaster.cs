/*
 * Sits on a camera and turns input messages into calls on tInputTrigger components. OnEnable
 * subscribes to touch, release, tap, long-press, drag and swipe messages from the messenger, and
 * OnDisable removes the same listeners. Each handler raycasts from the camera through the
 * gesture's screen position against the UIWorld layer only. It then calls the matching
 * f...RayCollision method on the tInputTrigger of the collider hit. A touch also broadcasts a hit
 * or missed message, and a swipe that did not start on a trigger is tested again along its path.
 */
using UnityEngine;

/// <summary>
/// Performs a raycast to detect input triggers on touch events.
/// </summary>
[RequireComponent(typeof(Camera))]
public class tTouchCaster : MonoBehaviour
{
    /// <summary>
    /// Names of the messages this class sends; cTouchRelease is also the key it listens on for
    /// releases.
    /// </summary>
    public const string cInputTriggerHit = "input_trigger_hit";
    public const string cInputTriggerMissed = "input_trigger_missed";
    public const string cTouchRelease = "touch_release";
    public const string cOnTouchMessage = "fOnTouch";
    public const string cOnTouchReleaseMessage = "fOnTouchRelease";
    public const string cOnTapMessage = "fOnTap";
    public const string cOnLongPressMessage = "fOnLongPress";
    public const string cOnDragBeginMessage = "fOnDragBegin";
    public const string cOnDragMoveMessage = "fOnDragMove";
    public const string cOnDragEndMessage = "fOnDragEnd";
    public const string cOnSwipeMessage = "fOnSwipe";
    public const string cOnSwipeAcrossMessage = "fOnSwipeAcross";

    /// <summary>
    /// A bit field or'd combination of the ID's of the Unity "Layers" that the
    /// tTouchCaster should perform raycasts against.
    /// </summary>
    private LayerMask mTargetLayers;

    /// <summary>
    /// Maximum distance to cast the touch against.
    /// </summary>
    [SerializeField]
    private float mMaxCastDistance = 100.0f;

    ////////////////////////////////////////

    #region Unity Interface

    protected virtual void Awake()
    {
        // Layer mask with only the UIWorld bit set, e.g. if UIWorld were layer 8 the mask is 1 <<
        // 8 = 256; colliders on any other layer are never hit.
        mTargetLayers = 1 << LayerMask.NameToLayer("UIWorld");
    }

    protected virtual void OnEnable()
    {
        // Listener keys must match the senders' names exactly; most are literals here, and only
        // the release key uses a constant.
        nMessenger.tMessenger.fAddListener("touch_trigger", fOnTouchTriggerEvent);
        nMessenger.tMessenger.fAddListener(cTouchRelease, fOnTouchReleaseEvent);
        nMessenger.tMessenger<TapGestureRecognizer>.fAddListener("tap", fOnTapEvent);
        nMessenger.tMessenger<LongPressGestureRecognizer>.fAddListener("long_press", fOnLongPressEvent);
        nMessenger.tMessenger<DragGestureRecognizer>.fAddListener("drag_begin", fOnDragBeginEvent);
        nMessenger.tMessenger<DragGestureRecognizer>.fAddListener("drag_move", fOnDragMoveEvent);
        nMessenger.tMessenger<DragGestureRecognizer>.fAddListener("drag_end", fOnDragEndEvent);
        nMessenger.tMessenger<SwipeGestureRecognizer>.fAddListener("swipe", fOnSwipeEvent);
    }

    protected virtual void OnDisable()
    {
        // Removal mirrors OnEnable one for one, so a disabled caster receives none of these
        // messages.
        nMessenger.tMessenger.fRemoveListener("touch_trigger", fOnTouchTriggerEvent);
        nMessenger.tMessenger.fRemoveListener(cTouchRelease, fOnTouchReleaseEvent);
        nMessenger.tMessenger<TapGestureRecognizer>.fRemoveListener("tap", fOnTapEvent);
        nMessenger.tMessenger<LongPressGestureRecognizer>.fRemoveListener("long_press", fOnLongPressEvent);
        nMessenger.tMessenger<DragGestureRecognizer>.fRemoveListener("drag_begin", fOnDragBeginEvent);
        nMessenger.tMessenger<DragGestureRecognizer>.fRemoveListener("drag_move", fOnDragMoveEvent);
        nMessenger.tMessenger<DragGestureRecognizer>.fRemoveListener("drag_end", fOnDragEndEvent);
        nMessenger.tMessenger<SwipeGestureRecognizer>.fRemoveListener("swipe", fOnSwipeEvent);
    }
    #endregion

    #region Raycast Handling
    /// <summary>
    /// Performs the raycast on the given screen position.
    /// </summary>
    /// <param name="screenPosition">Position on the screen to cast.</param>
    /// <param name="inputTrigger">Reference to the tInputTrigger that was collided with, if any.</param>
    /// <returns>True if a collision occurred.</returns>
    private bool fInputTriggerCollision(Vector2 screenPosition, out tInputTrigger inputTrigger)
    {
        inputTrigger = null;

        // ScreenPointToRay uses only x and y, so the z of 0 from fVec2ToVec3 has no effect here.
        var ray = camera.ScreenPointToRay(fVec2ToVec3(screenPosition));
        RaycastHit hit;
        // Only the first collider hit within mMaxCastDistance on the target layers counts; a
        // trigger behind another UIWorld collider is never reached.
        var rayHit = Physics.Raycast(ray, out hit, mMaxCastDistance, mTargetLayers);
        if (!rayHit)
        {
            // Every point-cast miss, for any gesture type, also sends cUseMagicEvent with false; a
            // hit whose collider has no tInputTrigger does not send it.
            nMessenger.tMessageSystem<tLevelData.tEvents, bool>.fInvoke(
                    tLevelData.tEvents.cUseMagicEvent, false);
            return false;
        }

        if (hit.collider != null)
        {
            inputTrigger = hit.collider.gameObject.GetComponent<tInputTrigger>();
            if (inputTrigger != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Performs the raycast on a line, defined by the two screen positions.
    /// </summary>
    /// <param name="screenStartPosition">First point of the line to cast.</param>
    /// <param name="screenEndPosition">Second point of the line to cast.</param>
    /// <param name="inputTrigger">Reference to the tInputTrigger that was collided with, if any.</param>
    /// <returns>True if a collision occurred.</returns>
    private bool fInputTriggerCollision(Vector2 screenStartPosition, Vector2 screenEndPosition, out tInputTrigger inputTrigger)
    {
        inputTrigger = null;

        // Puts both points on the world plane z = 0, which assumes the camera looks along +z; e.g.
        // a camera at z = -10 gives a distance of 10.
        var distanceToObject = -camera.gameObject.transform.position.z;
        var start = camera.ScreenToWorldPoint(fVec2ToVec3(screenStartPosition, distanceToObject));
        var end = camera.ScreenToWorldPoint(fVec2ToVec3(screenEndPosition, distanceToObject));

        RaycastHit hit;
        var dir = end - start;
        // Casts only the segment from start to end, so the swipe's length limits the check instead
        // of mMaxCastDistance.
        if (!Physics.Raycast(start, dir.normalized, out hit, dir.magnitude, mTargetLayers))
        {
            return false;
        }

        if (hit.collider != null)
        {
            inputTrigger = hit.collider.gameObject.GetComponent<tInputTrigger>();
            if (inputTrigger != null)
            {
                return true;
            }
        }

        return false;
    }
    #endregion Raycast Handling

    #region Event Handling
    /// <summary>
    /// Event handler for a touch trigger event.
    /// </summary>
    private void fOnTouchTriggerEvent()
    {
        tInputTrigger inputTrigger;
        // Reads the current touch position from nInput.tInput.pTouch, since this message carries
        // no arguments.
        if (fInputTriggerCollision(nInput.tInput.pTouch.screenPosition, out inputTrigger))
        {
            // The trigger is called before the hit message is broadcast, so its own handlers run
            // first.
            inputTrigger.fOnTouchRayCollision();

            // The bool tells listeners whether the hit trigger sits on the PrinceTrigger layer.
            if (inputTrigger.gameObject.layer == LayerMask.NameToLayer("PrinceTrigger"))
            {
                nMessenger.tMessenger<tInputTrigger, bool>.fInvoke(cInputTriggerHit, inputTrigger, true);
            }
            else
            {
                nMessenger.tMessenger<tInputTrigger, bool>.fInvoke(cInputTriggerHit, inputTrigger, false);
            }
        }
        else // not intersecting with UI (Icon) object
        {
            // Sent both when nothing is hit and when the hit collider has no tInputTrigger.
            nMessenger.tMessenger.fInvoke(cInputTriggerMissed);
        }
    }

    /// <summary>
    /// Event handler for a touch release event.
    /// </summary>
    private void fOnTouchReleaseEvent()
    {
        tInputTrigger inputTrigger;
        if (fInputTriggerCollision(nInput.tInput.pTouch.screenPosition, out inputTrigger))
        {
            inputTrigger.fOnTouchReleaseRayCollision();
        }
    }

    private void fOnTapEvent(TapGestureRecognizer source)
    {
        tInputTrigger inputTrigger;
        if (fInputTriggerCollision(source.Position, out inputTrigger))
        {
            inputTrigger.fOnTapRayCollision(source);
        }
    }

    private void fOnLongPressEvent(LongPressGestureRecognizer source)
    {
        tInputTrigger inputTrigger;
        if (fInputTriggerCollision(source.Position, out inputTrigger))
        {
            inputTrigger.fOnLongPressRayCollision(source);
        }
    }

    private void fOnDragBeginEvent(DragGestureRecognizer source)
    {
        tInputTrigger inputTrigger;
        if (fInputTriggerCollision(source.Position, out inputTrigger))
        {
            inputTrigger.fOnDragBeginRayCollision(source);
        }
    }

    private void fOnDragMoveEvent(DragGestureRecognizer source)
    {
        tInputTrigger inputTrigger;
        // Each drag-move report is cast on its own at the current position, so a drag that leaves
        // the trigger stops reaching it.
        if (fInputTriggerCollision(source.Position, out inputTrigger))
        {
            inputTrigger.fOnDragMoveRayCollision(source);
        }
    }

    private void fOnDragEndEvent(DragGestureRecognizer source)
    {
        tInputTrigger inputTrigger;
        if (fInputTriggerCollision(source.Position, out inputTrigger))
        {
            inputTrigger.fOnDragEndRayCollision(source);
        }
    }

    private void fOnSwipeEvent(SwipeGestureRecognizer source)
    {
        tInputTrigger inputTrigger;
        // A swipe is tested first at its start point. Only if that finds no trigger is the line
        // from start to start + Move cast, so one swipe reaches at most one trigger, through one
        // of the two calls.
        if (fInputTriggerCollision(source.StartPosition, out inputTrigger))
        {
            inputTrigger.fOnSwipeRayCollision(source);
        }
        else if (fInputTriggerCollision(source.StartPosition, (source.StartPosition + source.Move), out inputTrigger))
        {
            inputTrigger.fOnSwipeAcrossRayCollision(source);
        }
    }
    #endregion

    #region Utility

    private static Vector3 fVec2ToVec3(Vector2 vec2)
    {
        return fVec2ToVec3(vec2, 0f);
    }

    private static Vector3 fVec2ToVec3(Vector2 vec2, float z)
    {
        return new Vector3(vec2.x, vec2.y, z);
    }
    #endregion
}
