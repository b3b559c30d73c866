/*
 * Plays the pickup effect of a magic drop, then hides and freezes it and, if the base flag allows,
 * destroys it once the longest effect ends.
 */
using UnityEngine;
using nMessenger;

public class tMagicDrop : tPickUp
{
    public override void fOnPickUp()
    {
        AudioClip sound = fGetPickupSound();
        MeshRenderer mesh = fGetMesh();
        ParticleSystem particle = fGetParticleSystem();
		
        fStopAllParticles();
        // Starts at one second and only grows, so a drop lingers at least that long; a 0.5 s burst
        // beside a 2 s clip gives 2 s.
        float duration = 1.0f;

        if (particle != null)
        {
            ParticleSystem[] systems = particle.gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in systems)
            {
                duration = Mathf.Max(duration, p.duration);
                p.Play();
            }
        }

        if (sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, transform.position, 0.4f);
            if (sound.length > duration)
            {
                duration = sound.length;
            }
        }
        GetComponent<Collider>().enabled = false;
        mesh.GetComponent<Renderer>().enabled = false;

        Rigidbody rb = GetComponent<Rigidbody>();
		if( rb != null )
		{
	        rb.useGravity = false;
	        rb.velocity = Vector3.zero;
		}

        if (fGetDestroyBool())
        {
            Destroy(gameObject, duration);
        }
    }
}
