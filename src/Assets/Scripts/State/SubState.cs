/*
 * Base component for sub-states: it keeps a pause flag, cleared in Awake and set or cleared by
 * fOnPause and fOnResume, offers an empty animation-event hook for overrides, and cross-fades a
 * named clip once it has checked that the Animation and the clip exist.
 */
using UnityEngine;

public class SubState : tComponent
{
    protected bool mPause;


    protected override void Awake()
    {
        base.Awake();

        mPause = false;
    }


    public virtual void fOnPause() { mPause = true; }


    public virtual void fOnResume() { mPause = false; }


    public virtual void fOnAnimationEvent(string animEventName) {}


    protected void fPlayAnimation(Animation animComponent, string animName, float blendTime)
    {
        // Logs an error and plays nothing when either the Animation or the named clip is missing.
        if (animComponent != null)
        {
            AnimationClip animClip = animComponent.GetClip(animName);

            if (animClip != null)
            {
                animComponent.CrossFade(animName, blendTime);
            }
            else
            {
                fLogError("SubState::PlayAnimation( ) - Could not find animation (" + animName + ") in reference Animation!");
            }
        }
        else
        {
            fLogError("SubState::PlayAnimation( ) - Animation reference cannot be null!");
        }
    }
}
