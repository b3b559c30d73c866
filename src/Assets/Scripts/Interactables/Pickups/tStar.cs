/*
 * A star pickup that reports its slot to the scene's StarController, plays a special clip once
 * three or more stars are counted, and stays in the scene hidden rather than being destroyed.
 */
using UnityEngine;

public class tStar : tPickUp 
{
	#region Enums
	/// <summary>
	/// Count is not a star; its value equals the number of star slots.
	/// </summary>
	public enum Star
	{
		Star1,
		Star2,
		Star3,
		Count,
	}
	#endregion
	
	[SerializeField]
	private Star mStarNumber;
	
    [SerializeField]
    private AudioClip mPickupAllSound;
	private StarController mStarController;
	
	// Constructor
    public tStar()
	{
	}
	
	// Public Methods
	public Star fGetStarNumber()
	{
        return mStarNumber;
	}
	
	public override void fOnPickUp() {
	    AudioClip sound = fGetPickupSound();
	    MeshRenderer mesh = fGetMesh();
	    ParticleSystem particle = fGetParticleSystem();
	
	    fStopAllParticles();
	    float duration = 1.0f;
	    // Looked up on every pickup, so a StarController must exist in the scene.
	    mStarController = FindObjectOfType(typeof(StarController)) as StarController;
		mStarController.fStarCollected(mStarNumber);
	    if (particle != null) {
	        ParticleSystem[] systems = particle.gameObject.GetComponentsInChildren<ParticleSystem>();
	        foreach (ParticleSystem p in systems) {
	            duration = Mathf.Max(duration, p.duration);
	            p.Play();
	        }
	    }

        // The count is read after the controller is told, and the all-stars clip replaces the
        // normal one rather than playing with it.
        if (tGame.Instance.Scene.fGetStarsCollected() >= 3)
        {
            if (mPickupAllSound != null)
            {
                AudioSource.PlayClipAtPoint(mPickupAllSound, transform.position);
                if (mPickupAllSound.length > duration)
                {
                    duration = mPickupAllSound.length;
                }
            }
        }
        else if(sound != null)
        {
            AudioSource.PlayClipAtPoint(sound, transform.position);
            if (sound.length > duration)
            {
                duration = sound.length;
            }
        }
	    
	    GetComponent<Collider>().enabled = false;
	    mesh.GetComponent<Renderer>().enabled = false;

	    if (fGetDestroyBool()) {
	        Destroy(gameObject, duration);
	    }
	}

	protected override void Start () {
		base.Start();
		
		// Clearing the flag keeps collected stars in the scene with collider and renderer off.
		DestroyOnPickup = false;
    }
}
