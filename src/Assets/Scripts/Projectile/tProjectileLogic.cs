/*
 * Runs a projectile: Awake builds a one-state machine whose update destroys the object once
 * mLifetime elapses, spawning mImpactParticle if it is set. On trigger contact, the launch
 * velocity's x is aimed toward the hit object, the attack context goes out as fOnAttacked, and any
 * tBreakable on that object is broken. The defend callback installed by fSetAttackContext can also
 * destroy the projectile.
 */
using UnityEngine;
using System;

public class tProjectileLogic : MonoBehaviour
{
	public tAttackContext fGetAttackContext() { return mAttackContext; }
	public void fSetAttackContext(tAttackContext attackContext)
	{
		mAttackContext = attackContext;
		mAttackContext.mOnDefendCallback = new tAttackContext.OnDefendCallback(fOnDefendCallback);
	}
	public void fSetLifetime(Single newLifetime)
	{
		// Resetting the state's clock makes the new lifetime count from this call. This needs
		// Awake to have built the state machine first.
		mStateMachine.fGetCurrentState().fSetElapsedTime(0f);
		mLifetime = newLifetime;
	}
	
	[SerializeField] private GameObject mImpactParticle;
	[SerializeField] private float mLifetime = 3f;
	[SerializeField] private bool mDestroyOnCollide = true;
	
	private tStateMachine2 mStateMachine = null;
	private tAttackContext mAttackContext = tAttackContext.Empty;
	
	protected virtual void Awake()
	{
		mStateMachine = new tStateMachine2();
		
		tState2 flight = new tState2();
		
		flight.fAddEventListener(tState2.tEvent.cOnUpdate, fOnUpdateFlight);
		
		mStateMachine.fAddState(flight);
		mStateMachine.fSetCurrentState(flight);
	}
	
	protected virtual void Update()
	{
		mStateMachine.fOnUpdate(Time.deltaTime);
	}
	
	// Handle collision
	protected virtual void OnTriggerEnter(Collider c)
	{
		// Update our attack context
		mAttackContext.mLaunchVelocity = fComputeLaunchVelocity(mAttackContext.mLaunchVelocity, c.gameObject);
		
		// Let's hope the guy we hit was expecting this ...
		c.gameObject.SendMessage("fOnAttacked", mAttackContext, SendMessageOptions.DontRequireReceiver);
		
		var breakForce = new Vector3(3f,3f,3f);
		if(c.gameObject.GetComponent<tBreakable>() != null)
		{
			c.gameObject.GetComponent<tBreakable>().fBreakWithForce(this.gameObject, breakForce, true);
		}
	}
	
	private void fOnUpdateFlight(object sender, EventArgs args)
	{
		tState2 state = sender as tState2;
		if (state == null)
			return;
		
		// A lifetime of zero or less means the projectile never expires. Destroy is deferred to
		// the end of the frame, so the transform can still be read for the particle below.
		if (0f < mLifetime && mLifetime <= state.fGetElapsedTime())
		{
			Destroy(gameObject);
			if (mImpactParticle != null)
				Instantiate(mImpactParticle, gameObject.transform.position, Quaternion.Euler(0f,0f,0f));
		}
	}
	
	private Vector3 fComputeLaunchVelocity(Vector3 launchVelocity, GameObject defender)
	{
		// Ensure the attack velocity is pointing toward the direction of travel
		Vector3 dirAway = defender.GetComponent<Transform>().position - gameObject.GetComponent<Transform>().position;
		// Negates x when the two x values differ in sign or either is zero. For example, x 5 with
		// the defender at dirAway.x -2 gives a product of -10, so x becomes -5.
		if (launchVelocity.x * dirAway.x <= 0f)
			launchVelocity.x *= -1f;
		return launchVelocity;
	}
	
	private void fOnDefendCallback(tDefendContext dc)
	{
		if (dc.mDefender != null && mDestroyOnCollide)
		{
			Destroy(gameObject);
			if (mImpactParticle != null)
				Instantiate(mImpactParticle, gameObject.transform.position, Quaternion.Euler(0f,0f,0f));
		}
	}
}
