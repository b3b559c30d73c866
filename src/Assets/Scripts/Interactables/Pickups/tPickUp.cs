/*
 * Base behaviour for collectible objects: a trigger hit by the prince runs fOnPickUp, which plays
 * effects, disables the collider, hides the mesh and may schedule destruction, then announces
 * "player_pickup" through the messenger. A magnet trigger instead makes the pickup fly toward it
 * each frame. Start caches the mesh and spawn position that fReset later restores, so fReset needs
 * Start to have run first.
 */
using UnityEngine;
using nMessenger;

// $$$ NOTE: This is intended to be the base class for all different pickups(clapstick, zcoins, etc).
public class tPickUp : MonoBehaviour
{
	#region Class Members
	private const float cSeekSpeed = 5.0f;
	
	public string mItemName;
	
	[SerializeField]
	private tWorldAward			mAwardPrefab;
	
	[SerializeField]
	private ParticleSystem		mPickupParticle;
	
	[SerializeField]
	private AudioClip			mPickupSound;
	
	[SerializeField]
	private bool				mRetainMeshOnPickup;
	
	private bool				mDestroyOnPickup;
	
	private MeshRenderer		mMesh;
	private Vector3				mOriginalPos;

	private bool				mSeeking;
	private Transform			mSeekTarget;
	#endregion
	
	#region Properties
	public tWorldAward AwardPrefab
	{
		get { return mAwardPrefab; }
	}
	#endregion
	
	#region Public Methods

	// Called when a pickup is triggered
	public virtual void fOnPickUp() 
	{
		// Stays one second unless a particle or sound sets it; a 0.5 s particle with no sound
		// gives 0.5 s, and adding a 2 s clip gives 2 s.
		float duration = 1.0f;
		
		if( mPickupParticle != null )
		{
			duration = mPickupParticle.duration;
			mPickupParticle.Play();
		}
		
		if( mPickupSound != null )
		{
			AudioSource.PlayClipAtPoint( mPickupSound, transform.position, 0.75f );
			if( mPickupSound.length > duration )
			{
				duration = mPickupSound.length;
			}
		}
		
		GetComponent<Collider>().enabled = false;
		
		if( !mRetainMeshOnPickup )
		{
			mMesh.GetComponent<Renderer>().enabled = false;	
		}
		
		// Start sets this true; subclasses may clear it after calling base.Start, which leaves the
		// disabled object in place.
		if( mDestroyOnPickup )
		{
			Destroy( gameObject, duration );
		}
	}

    public virtual void fReset()
    {
		fStartAllParticles();
        transform.position = mOriginalPos;
        GetComponent<Collider>().enabled = true;
        gameObject.SetActive(true);
        mMesh.GetComponent<Renderer>().enabled = true;
		mSeeking = false;
    }

    public AudioClip fGetPickupSound()
    {
        return mPickupSound;
    }

    public MeshRenderer fGetMesh()
    {
        return mMesh;
    }

    public bool fGetDestroyBool()
    {
        return mDestroyOnPickup;
    }

    public ParticleSystem fGetParticleSystem()
    {
        return mPickupParticle;
    }
	#endregion
	
	#region Protected Methods
	protected bool DestroyOnPickup
	{
		get{ return mDestroyOnPickup; }
		set{ mDestroyOnPickup = value; }
	}
	
	protected virtual void OnTriggerEnter( Collider info )
	{
		if (info.gameObject == tGame.Instance.Prince.gameObject)
		{
			fOnPickUp();
			tMessenger<tPickUp>.fInvoke( "player_pickup", this );
		}
		else if( !mSeeking && info.gameObject.name == "MagnetTrigger" && GetComponent<tZCoin>() == null && GetComponent<tStar>() == null )
		{
			mSeeking = true;
			mSeekTarget = info.transform;
			// Without the rigidbody only Update moves the pickup, and a trigger collider no longer
			// blocks other colliders.
			if( rigidbody != null )
			{
				Destroy( rigidbody );
				if( collider != null )
				{
					collider.isTrigger = true;
				}
			}
		}
	}
	
	protected void fStopAllParticles()
	{
		ParticleSystem[] systems = transform.GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem p in systems )
		{
			p.Stop();
		}
	}
	
	protected void fStartAllParticles()
	{
		ParticleSystem[] systems = transform.GetComponentsInChildren<ParticleSystem>();
		foreach( ParticleSystem p in systems )
		{
			p.Play();
		}
	}
	#endregion

	#region Unity Methods
	// Use this for initialization
	protected virtual void Start()
	{
        mMesh = GetComponentInChildren<MeshRenderer>();
		mOriginalPos = transform.position;
		mSeeking = false;
		mDestroyOnPickup = true;
	}

    protected virtual void Reset()
    {
        fReset();
    }
	
	// Update is called once per frame
	protected virtual void Update()
	{
		if( mSeeking )
		{
			// Moves at a fixed 5 units per second whatever the distance, so a 0.02 s frame moves
			// it 0.1 units.
			Vector3 dir = (mSeekTarget.position - transform.position).normalized;
			transform.position += dir * (cSeekSpeed * Time.deltaTime);
		}
	}
	#endregion
}
