/*
 * Debug component that, from Start, waits startTime seconds, blends the named animation on the
 * assigned RagdollAnimation over blendDuration, and later stops it.
 */
using UnityEngine;

public class RagdollAnimationTest : tComponent
{
	public RagdollAnimation ragdollAnimation;
	public string animName;
	public float blendDuration;
	public float startTime;
	public float stopTime;


	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
		
		StartCoroutine(StartTest(animName, blendDuration, startTime, stopTime));
	}
	
	System.Collections.IEnumerator StartTest(string _animName, float _blendDuration, float _startTime, float _stopTime)
	{
		yield return new WaitForSeconds(_startTime);
		ragdollAnimation.fBlendAnimation(_animName, _blendDuration);

		// stopTime counts from the blend call, not from Start: with startTime 2 and stopTime 3,
		// the animation stops at about 5 seconds.
		yield return new WaitForSeconds(_stopTime);
		ragdollAnimation.fStopAnimation();
	}
}
