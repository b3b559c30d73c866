/*
 * Plays a named clip on the ragdoll and fades into it from the pose the ragdoll held when the clip
 * started. fBlendAnimation turns physics off, snapshots the ragdoll bones into the kinematic
 * skeleton and starts the clip. LateUpdate then lerps each bone from that snapshot toward the
 * animated pose until the blend time passes, and fStopAnimation returns control to physics. Bones
 * are matched by list index, so both skeletons need the same bone order.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class RagdollAnimation : tComponent {
	
	public Animation ragdollAnimation;
	public Animation kinematicAnimation;
	
	public tRagdoll ragdoll;
	
	public Skeleton ragdollSkeleton;
	public Skeleton kinematicSkeleton;

  private bool mBlendRagdoll;
  private float mBlendTimer;
  private float mBlendDuration;

  /// <summary>
  /// Name of the last started clip; null means nothing is playing, which the pause, time scale and
  /// fDonePlaying checks look for.
  /// </summary>
  private String mPlaying;

	protected override void Awake() {
		base.Awake();

    //reset the blending parameters
    mBlendRagdoll = false;
    mBlendTimer = 0f;
    mBlendDuration = 0f;
	}
	
	/// <summary>
	/// Runs after the animation has posed the bones, so the blend written here replaces that
	/// frame's pose; with a duration of 0 blending ends on the first frame without a blended frame.
	/// </summary>
	protected void LateUpdate() {
    if (!mBlendRagdoll) {
      return;
    }

    //update blending
    mBlendTimer += Time.deltaTime;

    if (mBlendTimer > mBlendDuration) {
      mBlendRagdoll = false;
    } else {
      //interpolate skeletons
      float weight = fInterpolationValuef(mBlendTimer, mBlendDuration);
      fBlend(weight);
    }
	}

  /// <summary>
  /// A missing clip leaves all state unchanged. CrossFade with zero fade time switches to the clip
  /// at once; the gradual change comes from fBlend in LateUpdate.
  /// </summary>
  public void fBlendAnimation(String animName, float duration) {
    AnimationClip clip = ragdollAnimation.GetClip(animName);

    if (clip == null) {
      fLogError("RagdollAnimation.fBlendAnimation - Animation [" + animName + "] not found in animation component!");
      return;
    }

    ragdollAnimation.enabled = true;
    ragdoll.fEnablePhysics(false);

    //setup blending
    mBlendTimer = 0f;
    mBlendDuration = duration;

    //set the start position for the blending, so that it flows nicely
    fSetTransformListData(ragdollSkeleton.fGetXformList(), kinematicSkeleton.fGetXformList());

    //play animation on ragdoll
    ragdollAnimation.CrossFade(animName, 0f);

    mBlendRagdoll = true;

    mPlaying = animName;
  }

  /// <summary>
  /// Resuming sets speed 1, which discards any scale set by fSetAnimationTimeScale.
  /// </summary>
  public void fPauseAnimation(Boolean paused) {
    if (mPlaying == null) {
      Debug.LogWarning("RagdollAnimation.fPauseAnimation - no animation playing.");
      return;
    }

    if (paused) {
      ragdollAnimation[mPlaying].speed = 0f;
    } else {
      ragdollAnimation[mPlaying].speed = 1f;
    }
  }

  public void fSetAnimationTimeScale(float scale) {
    if (mPlaying == null) {
      Debug.LogWarning("RagdollAnimation.fSetAnimationTimeScale - no animation playing.");
      return;
    }

      ragdollAnimation[mPlaying].speed = scale;
  }

  public Boolean fDonePlaying() {
    if (string.IsNullOrEmpty(mPlaying))
      return true;

    AnimationState state = ragdollAnimation[mPlaying];

    if (state.time >= state.length)
      return true;
    else
      return false;
  }

	/// <summary>
	/// Resets the root to zero position, identity rotation and unit scale before physics resumes,
	/// and clears mPlaying so fDonePlaying then returns true.
	/// </summary>
	public void fStopAnimation() {
    ragdollAnimation.Stop();
    fResetAnimationRoot(ragdollSkeleton.transform);
    ragdoll.fEnablePhysics(true);

    //reset blending data
    mBlendRagdoll = false;
    mBlendTimer = 0f;
    mBlendDuration = 0f;

    mPlaying = null;
	}

  //update the target values for the ragdoll position, rotation and scale
  private void fSetTransformListData(List<Transform> source, List<Transform> target) {
		for (int i = 0; i < source.Count; i++) {
			target[i].localPosition = source[i].localPosition;
			target[i].localRotation = source[i].localRotation;
			target[i].localScale = source[i].localScale;
		}
	}

  private void fResetAnimationRoot( Transform rootXform ) {
		rootXform.localPosition = Vector3.zero;
		rootXform.localRotation = Quaternion.identity;
		rootXform.localScale = new Vector3(1, 1, 1);
	}
	
	/// <summary>
	/// Weight 0 gives the kinematic snapshot and 1 the animated pose; the skeleton root is in
	/// neither list, so only fCopyTransform touches it.
	/// </summary>
	private void fBlend(float weight) {
		//reset the root
		fCopyTransform( ragdollSkeleton.transform, kinematicSkeleton.transform );

		List<Transform> ragdollList = ragdollSkeleton.fGetXformList();
		List<Transform> kinematicList = kinematicSkeleton.fGetXformList();

		for (int i = 0; i < ragdollList.Count; i++) {
			ragdollList[i].localPosition = Vector3.Lerp(kinematicList[i].localPosition, ragdollList[i].localPosition, weight);
			ragdollList[i].localRotation = Quaternion.Lerp(kinematicList[i].localRotation, ragdollList[i].localRotation, weight);
			ragdollList[i].localScale = Vector3.Lerp(kinematicList[i].localScale, ragdollList[i].localScale, weight);
		}
	}
}
