/*
 * Plays the assigned particle effect when fShowActiveEffect is called.
 */
using UnityEngine;

public class tPowerup_Icon : MonoBehaviour 
{
	[SerializeField]
	ParticleSystem mActiveEffect;

	public void fShowActiveEffect()
	{
		mActiveEffect.Play();
	}
}
