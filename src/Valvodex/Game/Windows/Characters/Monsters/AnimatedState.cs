/*
 * A state that plays one animation clip on the entity's Animation component when entered and, once
 * playback has stopped, raises the AnimDone state event on each update so the owning machine can
 * move on.
 */
using UnityEngine;

public class tAnimatedState : tState
{
    public const string cAnimDoneEventId = "AnimDone";

    private Animation mAnimationComponent = null;

    private AnimationClip mAnimationClip = null;

    public tAnimatedState(tStateMachine parentMachine, GameObject parentEntity, AnimationClip animationClip)
        : base(parentMachine)
    {
        mAnimationComponent = parentEntity.GetComponent<Animation>();
        mAnimationClip = animationClip;
    }

    public override void fOnEnter(tState prevState, object args)
    {
        base.fOnEnter(prevState, args);
        if (mAnimationComponent != null && mAnimationClip != null)
        {
            mAnimationComponent.clip = mAnimationClip;
            mAnimationComponent.Play();
        }
    }

    public override void fOnUpdate(float dt)
    {
        base.fOnUpdate(dt);
        bool isPlaying = fIsPlaying();
        if (!isPlaying)
        {
            bool eventSent = fSendStateEvent(cAnimDoneEventId);
            if (eventSent)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Reports false when the entity had no Animation component or no clip was given, so such a
    /// state raises AnimDone on its first update.
    /// </summary>
    protected bool fIsPlaying()
    {
        if (mAnimationComponent != null && mAnimationClip != null)
        {
            return mAnimationComponent.isPlaying;
        }

        return false;
    }
}
