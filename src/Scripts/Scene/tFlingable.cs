/*
 * Lets the player push a tDynamicObject by dragging over this trigger. Each drag-move hit converts
 * the screen delta to a world vector with fScreenDeltaToWorld, adds it to a running velocity
 * capped at cMaxObjectVelocity, and passes that velocity to the object.
 */
using UnityEngine;

/// <summary>
/// Flings a dynamic object in the touched direction when dragged against.
/// </summary>
public class tFlingable : tInputTrigger
{
    private const float cMaxObjectVelocity = 6.0f;
    private const float cTouchSpeedMultiplier = 100.0f;

    //--------------------------------------------------------------------------
    public tDynamicObject mDynamicObject;

    //--------------------------------------------------------------------------
    private Vector3 mAccumulatedVelocity;

    //--------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        // When this script sits on the dynamic object itself, its collider is made solid so it
        // takes part in physics.
        if(gameObject == mDynamicObject.gameObject)
        {
            collider.isTrigger = false;
        }
    }

    //--------------------------------------------------------------------------
    public void fRegister(bool register)
    {
        Debug.Log("tFlingable.fRegister - DEPRECATED!");
    }

    //--------------------------------------------------------------------------
    public override void fOnDragMoveRayCollision(DragGestureRecognizer source)
    {
        if(source.MoveDelta == Vector2.zero)
        {
            return;
        }

        // E.g. a world delta of 0.05 at deltaTime 0.02 adds 0.05 × 0.02 × 100 = 0.1; the sum is
        // never reset, so it builds across drags until clamped.
        mAccumulatedVelocity += 
            tPrinceLogic.fScreenDeltaToWorld(source.MoveDelta) * Time.deltaTime * cTouchSpeedMultiplier;

        mAccumulatedVelocity =
            Vector3.ClampMagnitude(mAccumulatedVelocity, cMaxObjectVelocity);

        mDynamicObject.fSetVelocity(mAccumulatedVelocity);
    }
}
