/*
 * Keeps a character's health between a mortality-dependent floor and a serialized capacity, and
 * reports changes to the other components on its GameObject through SendMessage. Health changes
 * arrive through three methods: fOnAttacked takes a signed delta from tAttackContext, while
 * fOnHeal and fOnHurt take unsigned amounts. Each method clamps the new value and compares it with
 * the previous one. It then sends a gain or loss message, followed by a full or zero message, each
 * with a tAttackContext argument. The loss and zero message names match
 * tCharacterLogic.fOnHealthLoss and fOnHealthZero, which turn them into state machine events.
 * Awake starts health at capacity.
 */
using UnityEngine;

/* This class should be available to any character. */
public class tHealthLogic : MonoBehaviour
{
	//---------------------------------------PUBLIC PROPERTY ATTRIBUTES--------------------------------------------------
	public enum tMortality
	{
		cMortal,		// Player should die in game and with desired modifications to Game Over
		cDemimortal,	// Health never drops below one
		cImmortal,		// Invincible
	};
	
	/// <summary>
	/// The increment is unsigned, so this context can only raise health; fOnHeal wraps it into a
	/// tAttackContext for the outgoing messages.
	/// </summary>
	public struct tHealContext
	{
        public GameObject mHealer;
        public uint mHealthIncrement;   // The player's health as seen by HUD will adjust.

        public tHealContext(GameObject healer, uint healthIncrement)
        {
            mHealer = healer;
            mHealthIncrement = healthIncrement;
        }
	};
	
	/// <summary>
	/// The decrement is unsigned and is negated into a tAttackContext delta when fOnHurt sends
	/// messages.
	/// </summary>
	public struct tHurtContext
	{
        public GameObject mHurter;
        public uint mHealthDecrement;   // The player's health as seen by HUD will adjust.

        public tHurtContext(GameObject hurter, uint healthDecrement)
        {
            mHurter = hurter;
            mHealthDecrement = healthDecrement;
        }
	};
	//-------------------------------------------------------------------------------------------------------------------
	
	//--------------------------------PUBLIC MEMBER CONSTANTS-----------------------------------------------------------
	public const string cOnAttackedMessage = "fOnAttacked";					// Expects(tAttackContext)
	/// <summary>
	/// These strings are method names that SendMessage looks up on every component of the
	/// GameObject.
	/// </summary>
	public const string cOnHealMessage = "fOnHeal";							// Expects(tHealContext)
	public const string cOnHurtMessage = "fOnHurt";							// Expects(tHurtContext)
	/// <summary>
	/// The four health-state messages below always carry a tAttackContext argument, even when they
	/// are triggered by fOnHeal or fOnHurt.
	/// </summary>
	public const string cOnHealthFullMessage = "fOnHealthFull";
	public const string cOnHealthGainMessage = "fOnHealthGain";
	public const string cOnHealthLossMessage = "fOnHealthLoss";
	public const string cOnHealthZeroMessage = "fOnHealthZero";
	//------------------------------------------------------------------------------------------------------------------
	
	//--------------------------------------SERIALIZED MEMBER ATTRIBUTES-------------------------------------------------
	[SerializeField]
	private tMortality mMortality;
	
	/// <summary>
	/// Serves as the starting health, the clamp ceiling and, for cImmortal, the floor as well.
	/// </summary>
	[SerializeField] 
	private int mHealthCapacity = 3;

    // Non-serialized
    private uint mHealth;
	//------------------------------------------------------------------------------------------------------------------      
	
	/* PUBLIC METHODS */
    //---------------------------------------------PUBLIC PROPERTIES------------------------------------------------------
    // Other code might want to query the mortality level of the player when showing HUD. Or it might want an instantaneous
    // reading of the player's health.
    public tMortality fGetMortality() { return mMortality; }
    /// <summary>
    /// Reads 0 until Awake has run.
    /// </summary>
    public uint fGetHealth() { return mHealth; }
    public uint fGetHealthCapacity() { return (uint)mHealthCapacity; }

    //---------------------------------------------PUBLIC METHODS---------------------------------------------------------
    // Messages
	public void fOnAttacked(tAttackContext context)
    {
        uint prevHealth = mHealth;

        // Health is clamped between the mortality floor and the capacity. Example with capacity 3
        // and health 3: a delta of -5 gives -2, which clamps to 0 for cMortal and to 1 for
        // cDemimortal, while cImmortal stays at 3.
        mHealth = (uint)Mathf.Clamp((int)mHealth + context.mHealthDelta, (int)fGetMinimumHealth(), (int)mHealthCapacity);

        // The subtraction happens in uint and is then cast to int. In the default unchecked
        // context, 0 - 3 wraps around and casts back to -3, so the sign still shows the direction
        // of the change.
        int healthGained = (int)(mHealth - prevHealth);

        // Player got hurt...
        if (healthGained < 0)
        {
            // Loss is always sent before zero, so receivers see the loss event first.
            gameObject.SendMessage(cOnHealthLossMessage, context, SendMessageOptions.DontRequireReceiver);

            if (mHealth == 0)
                gameObject.SendMessage(cOnHealthZeroMessage, context, SendMessageOptions.DontRequireReceiver);
        }
        else if (healthGained > 0)
        {
            gameObject.SendMessage(cOnHealthGainMessage, context, SendMessageOptions.DontRequireReceiver);

            if (mHealth == mHealthCapacity)
                gameObject.SendMessage(cOnHealthFullMessage, context, SendMessageOptions.DontRequireReceiver);
        }

        // Invoke the callback. It may rely on health information above!
        tDefendContext dc = new tDefendContext(this.gameObject, healthGained, Vector3.zero);
        // This runs even when the change is 0, for example for an immortal character. The
        // tDefendContext carries the change actually applied, not the requested delta.
        context.mOnDefendCallback(dc);
    }

    public void fOnHeal(tHealContext context)
    {
        uint prevHealth = mHealth;

        // Example with capacity 3: health 2 plus an increment of 5 gives 7, clamped to 3. The
        // messages below still report the requested 5, not the applied 1.
        mHealth = fClamp<uint>((mHealth + context.mHealthIncrement), fGetMinimumHealth(), (uint)mHealthCapacity);

        if(mHealth > prevHealth)
        {
            gameObject.SendMessage(cOnHealthGainMessage, new tAttackContext(context.mHealer, (int)context.mHealthIncrement, Vector3.zero), SendMessageOptions.DontRequireReceiver);

            // mHealth is cast to int to compare against the int capacity.
            if ((int)mHealth == mHealthCapacity)
                gameObject.SendMessage(cOnHealthFullMessage, new tAttackContext(context.mHealer, (int)context.mHealthIncrement, Vector3.zero), SendMessageOptions.DontRequireReceiver);
        }
    }

    public void fOnHurt(tHealthLogic.tHurtContext context)
    {
        uint prevHealth = mHealth;

        // The ternary keeps the unsigned subtraction from going below zero. Example: health 2 with
        // a decrement of 5 gives 0, which the floor then raises to 1 for cDemimortal.
        mHealth = fClamp<uint>((mHealth > context.mHealthDecrement ? mHealth - context.mHealthDecrement : 0u), fGetMinimumHealth(), (uint)mHealthCapacity);

        if (mHealth < prevHealth)
        {
            gameObject.SendMessage(cOnHealthLossMessage, new tAttackContext(context.mHurter, -(int)context.mHealthDecrement, Vector3.zero), SendMessageOptions.DontRequireReceiver);

            if (mHealth == 0)
                gameObject.SendMessage(cOnHealthZeroMessage, new tAttackContext(context.mHurter, -(int)context.mHealthDecrement, Vector3.zero), SendMessageOptions.DontRequireReceiver);
        }
    }
	//----------------------------------------------------------------------------------------------------------

	//---------------------------MONOBEHAVIOR ATTRIBUTES---------------------------
	protected virtual void Awake()
	{
        // Every character starts at full health, whatever its mortality.
        mHealth = (uint)mHealthCapacity;
    }
	//----------------------------------------------------------------------------
	
	//---------------------------------------PRIVATE METHODS---------------------------------------------------------------
    private uint fGetMinimumHealth()
    {
        // Make mortal optional
        switch(mMortality)
        {
            // Because the floor equals the ceiling here, every clamp pins health at capacity.
            case tMortality.cImmortal: return (uint)mHealthCapacity;
            case tMortality.cDemimortal: return 1;
            case tMortality.cMortal: return 0;
        }
        
        // This is reached only for a value outside the three named members, such as an integer
        // cast to tMortality.
        Debug.LogWarning("tHealthLogic::fGetMinimumHealth - mortality [" + mMortality + "] unrecognized! Returning 0...");
        return 0;
    }

    /// <summary>
    /// This is a generic clamp used for uint values. min is tested first, so if min is greater than
    /// max, min wins.
    /// </summary>
    private static T fClamp<T>(T value, T min, T max) where T : System.IComparable<T>
    {
        if (value.CompareTo(min) < 0)
            return min;
        else if (value.CompareTo(max) > 0)
            return max;

        return value;
    }
    //---------------------------------------------------------------------------------------------------------------
}
