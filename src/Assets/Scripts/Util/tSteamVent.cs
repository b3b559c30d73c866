/*
 * Cycles a steam vent between bursts and pauses on a coroutine, switching particle emission and
 * the mVenting flag that decides whether entering the trigger knocks the player over. fEnable
 * starts or stops the cycle at runtime. Turning it off stops all coroutines and clears emission.
 */
using UnityEngine;
using System.Collections;

public class tSteamVent : tComponent {
	
	public bool mVenting;
	public bool mEnabled = true;
	public float mLengthOfBurst = 3f;
	public float mDelayBetweenBursts = 3f;
	
	public AudioClip mBurstSound;
	public float mVolume = 0.5f;
	
	private tCameraController mCameraController;
	private BoxCollider mBoxCollider;
	private ParticleSystem[] mParticleSystem;
	private PlayerCollider mPlayerCollider;
	
	/// <summary>
	/// Shared by every vent: the first one to run Awake creates them with its own clip and volume.
	/// </summary>
	private static GameObject mAudioObject;
	private static AudioSource mAudioSource;
	
	protected override void Awake()
	{
		base.Awake();
		if( mAudioObject == null )
		{
			mAudioObject = new GameObject("Steam Vent Audio");
			mAudioSource = mAudioObject.gameObject.AddComponent<AudioSource>();
			mAudioSource.clip = mBurstSound;
			mAudioSource.volume = mVolume;
		}
	}
	
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		mBoxCollider = gameObject.GetComponentInChildren<BoxCollider>();
		mParticleSystem = gameObject.GetComponentsInChildren<ParticleSystem>();
		mBoxCollider.enabled = true;
		// A vent that starts disabled begins silent, with emission off.
		if(mEnabled)
		{
			StartCoroutine(fTimedBursts());
		}
		else
		{
			foreach(ParticleSystem particle in mParticleSystem)
			{
				particle.enableEmission = false;
			}
		}
	}
	
	public void OnTriggerEnter(Collider other)
	{
		//We try to get the PlayerCollider on the other object if we dont already have one
		if( mVenting == false )
		{
			// Entering between bursts has no effect.
			return;
		}
		
		if( mPlayerCollider == null )
		{
			// The first PlayerCollider found is cached and reused on later entries.
			mPlayerCollider = other.gameObject.GetComponent<PlayerCollider>();
		}
		
		//If we have a player already we make them fall!
		if( mPlayerCollider != null )
		{
			// Pushes away from the vent's center; the ragdoll is made non-kinematic before its
			// velocity is set.
			Vector3 impulse = mPlayerCollider.transform.position - transform.position;
			mPlayerCollider.PlayerController.mPlayerRagdoll.fSetKinematic(false);
			mPlayerCollider.PrinceLogic.fMakeFall();
			mPlayerCollider.PlayerController.mPlayerRagdoll.fSetVelocity( impulse.normalized * 5.0f );
		}
	}
	
	public void fEnable(bool shouldEnable)
	{
		if(shouldEnable == true)
		{
			// Prevents a second coroutine when the vent is already running.
			if(mEnabled == false)
			{
				mEnabled = true;
				StartCoroutine(fTimedBursts());
			}
		}
		else
		{
			StopAllCoroutines();
			mEnabled = false;
			mVenting = false;
			if(mParticleSystem != null)
			{
				foreach(ParticleSystem particle in mParticleSystem)
				{
					particle.enableEmission = false;
				}
			}
		}
	}
	
	IEnumerator fTimedBursts()
	{
		// mEnabled is checked once per cycle; with defaults, 3 s of steam plus 3 s of pause gives
		// a 6 s period.
		while(mEnabled)
		{
			mVenting = true;
			AudioSource.PlayClipAtPoint(mBurstSound, transform.position);
			foreach(ParticleSystem particle in mParticleSystem)
			{
				particle.enableEmission = true;
			}
			yield return new WaitForSeconds(mLengthOfBurst);
			
			mVenting = false;
			
			foreach(ParticleSystem particle in mParticleSystem)
			{
				particle.enableEmission = false;
			}
			yield return new WaitForSeconds(mDelayBetweenBursts);
		}
	}
}
