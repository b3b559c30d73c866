/*
 * Keeps the player's attach hand, ragdoll and the tPrinceLogic on the same object, and tracks the
 * level colliders it currently touches through the enter and exit calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class tPlayerController : MonoBehaviour
{
	public Transform attachHand;

	public tRagdoll mPlayerRagdoll;
	private List<tLevelCollider> mLevelCollisionList;
	private tPrinceLogic mPrinceLogic;

	public tPrinceLogic PrinceLogic { get { return mPrinceLogic; } }

	public Vector3 AttachPosition { get { return attachHand.position; } }

	protected virtual void Awake()
	{
		mLevelCollisionList = new List<tLevelCollider>();
		mPrinceLogic = GetComponent<tPrinceLogic>();
	}

	public void fLevelCollisionEnter (tLevelCollider levelCollider)
	{
		// The Contains check keeps each collider in the list once, so a single exit call removes
		// it.
		if (!mLevelCollisionList.Contains(levelCollider))
		{
			mLevelCollisionList.Add(levelCollider);
		}
	}

	public void fLevelCollisionExit (tLevelCollider levelCollider)
	{
		mLevelCollisionList.Remove(levelCollider);
	}
}
