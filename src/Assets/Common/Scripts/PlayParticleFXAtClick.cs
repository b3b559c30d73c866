/*
 * Moves an assigned particle system to this object's position and plays it on click.
 */
using UnityEngine;

public class tPlayParticleFXAtClick : tComponent
{
	public ParticleSystem 		particleFX	= null;

	public void OnClick()
	{
		if(particleFX != null)
		{
			particleFX.transform.position = transform.position;
			particleFX.Play();
		}
	}
}
