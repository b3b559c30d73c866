/*
 * Keeps a hit-point value that starts at startingHealth on Awake, drops by each damage down to
 * zero unless invulnerable, and grows on healing up to maxHealth.
 */
using UnityEngine;

public class Health : tComponent 
{
	public float maxHealth;
	public float startingHealth;
	public bool invulnerable;
	
	public float CurrentHealth { get { return mHealth; } }
	
	private float mHealth;

	protected override void Awake ()
	{
		base.Awake ();
		
		mHealth = startingHealth;
	}
	
	public float fApplyDamage(float damage)
	{
		if (invulnerable)
			return mHealth;
		
		mHealth -= damage;
		if (mHealth <= 0)
			mHealth = 0;
		return mHealth;
	}
	
	public void fAddHealth(float healthToAdd)
	{
		mHealth += healthToAdd;
		if (mHealth > maxHealth)
			mHealth = maxHealth;
	}
	
}
