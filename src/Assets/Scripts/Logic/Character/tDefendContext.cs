using UnityEngine;

/* Makes sense to grant the receiving of damage information on both sides since the actual damage delta
 * might be more or less than the attacker's strength if the defender can absorb some of the damage.
 * Hence, the defender should at a minimum be able to keep track of its leap physics. */
public class tDefendContext
{
    //-------------------------PUBLIC PROPERTY ATTRIBUTES--------------------------------------------------
    public static readonly tDefendContext Empty = new tDefendContext(null, 0, Vector3.zero);
    //-----------------------------------------------------------------------------------------------------

    //-------------------------MEMBER ATTRIBUTES------------------------
    public GameObject mDefender;
    public int mHealthDelta;                // Damage = negative, Healing = positive
    public Vector3 mLaunchVelocity;         // Shake the damaged
	//------------------------------------------------------------------
	
	//--------------------------CONSTRUCTORS---------------------------------
    public tDefendContext(GameObject defender, int healthDelta, Vector3 launchVelocity)
    {
        mDefender = defender;
        mHealthDelta = healthDelta;
        mLaunchVelocity = launchVelocity;
    }
	//----------------------------------------------------------------------------
}
