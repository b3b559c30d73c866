/*
 * Destroys its GameObject once the attached particle system's duration in seconds has passed after
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAutoDestruct : MonoBehaviour
{
	// Use this for initialization
	protected void Start ()
	{
        ParticleSystem   psC = GetComponent <ParticleSystem>();
        Destroy(this.gameObject, psC.duration);
	}
}
