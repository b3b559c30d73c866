/*
 * Holds one attack's editor-set settings: an animation clip, a whole-number damage amount and a 2D
 * knockback speed that defaults to zero, each read through a getter.
 */
using UnityEngine;

public class tAttack : ScriptableObject
{
	[SerializeField]
	private AnimationClip mAnimationClip;
	[SerializeField]
	private int mDamageToGive;
	[SerializeField]
	private Vector2 mKnockbackSpeed = Vector2.zero;
	
	public tAttack()
	{
	}
	
	public AnimationClip fGetAnimationClip()
	{
		return this.mAnimationClip;
	}
	
	public Vector2 fGetKnockbackSpeed()
	{
		return this.mKnockbackSpeed;
	}
	
	public int fGetDamageToGive()
	{
		return this.mDamageToGive;
	}
}
