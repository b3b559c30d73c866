/*
 * Carries one attack or heal to a target: the sender, a signed health change, a launch velocity
 * and a callback the receiver runs with a tDefendContext. The three-argument constructor chains to
 * the four-argument one with a no-op lambda, and Empty is one shared static instance built the
 * same way.
 */
using UnityEngine;

public class tAttackContext
{
    //----------------------PUBLIC EVENT DELEGATES---------------------------
    public delegate void OnDefendCallback(tDefendContext dc);
    //-----------------------------------------------------------------------
	
	//-------------------------PUBLIC PROPERTY ATTRIBUTES--------------------------------------------------
    public static readonly tAttackContext Empty = new tAttackContext(null, 0, Vector3.zero, dc => {});
	//-----------------------------------------------------------------------------------------------------
	
	//------------------------PUBLIC MEMBER ATTRIBUTES--------------------------------------
    public GameObject mAttacker;
	public int mHealthDelta;				// Damage = negative, Healing = positive
	public Vector3 mLaunchVelocity;			// Shake the damaged
    /// <summary>
    /// tHealthLogic.fOnAttacked invokes this without a null check after applying the delta, so pass
    /// a no-op lambda rather than null when nothing needs the result.
    /// </summary>
    public tAttackContext.OnDefendCallback mOnDefendCallback;
	//---------------------------------------------------------------------------------------
	
	//--------------------------CONSTRUCTORS---------------------------------
    public tAttackContext(GameObject attacker, int healthDelta, Vector3 launchVelocity) : this(attacker, healthDelta, launchVelocity, dc => {})
    {
    }   
	
    public tAttackContext(GameObject attacker, int healthDelta, Vector3 launchVelocity, OnDefendCallback onDefendCallback)
    {
        mAttacker = attacker;
		mHealthDelta = healthDelta;
		mLaunchVelocity = launchVelocity;
        mOnDefendCallback = onDefendCallback;
	}
	//----------------------------------------------------------------------------
}
