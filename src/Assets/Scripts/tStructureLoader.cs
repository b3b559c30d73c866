using UnityEngine;

public class tStructureLoader : MonoBehaviour
{	
	// Inspector values	
	[SerializeField] private ParticleSystem mUnlockEffect = null;
	[SerializeField] private AudioClip mUnlockClip = null;
	
	// The models for Spawnable and Locked Structures
	private const string mStructurePrefix = "Prefabs/ProgressionMap/";
	private GameObject mSpawnedStructure = null;
	private GameObject mLockedStructure = null;

	// Inspector Values
	[SerializeField] private string mLockedStructureToSpawn = "Structure Name";
	[SerializeField] private string mStructureToSpawn = "Structure Name";
	[SerializeField] private bool mIsLocked = true;
	
	// Internal
	private string mStructurePath = string.Empty;
	private bool mFadeStructure = true;
	
	public void fUnlockStructure(bool SnapUnlockAnim)
	{
		mIsLocked = false;
		
		// Always Play this Animation
		// Allow the tGameLoader to specify if this is a "Snap" unlock, which means it happens at the beginning of a 
		// level load, or if it is a "Slow" unlock, which means that it takes place on the Level IntroMenu.
		if(mLockedStructure)
		{
			mLockedStructure.GetComponent<tLockedStructure>().fBeginUnlocking(this.gameObject, SnapUnlockAnim);
		}
		
		// If we want to Snap Unlock, that means it comes on right away
		// Since we don't want these to spawn when the level is loading
		// we want to false the fadeStructure member so the Timed shader behavior
		// has a 0 fade time and a 1 opacity right off the bat
		if(SnapUnlockAnim)
		{
			mFadeStructure = false;
		}
		// On a "Slow" Unlock, play the unlock effect and sound.
		else
		{
			if(mUnlockEffect != null)
			{	
				Object temp = Instantiate( mUnlockEffect, this.transform.position, this.transform.rotation );
			}
			if(mUnlockClip != null)
			{
				// get any pre-existing audio source
				AudioSource audio = this.GetComponent<AudioSource>();
				
				// otherwise, add an audio component
				if (audio == null)
				{
					audio = this.gameObject.AddComponent<AudioSource>();
					audio.playOnAwake = false;
				}
				
				// play it
				audio.clip = mUnlockClip;
				audio.Play();
				
			}
		}
	}
	
	// The lock has been removed
	// For some moment in time, the lock will still be here, it is when we are
	// playing the WobbleUnlock Particle Effect. So what we want to do is 
	// spawn in the structure, and then when the lock is, in fact removed, 
	// destroy the mLockedStructure
	public void fLockHasBeenRemoved()
	{
		Object.Destroy(mLockedStructure);
		fSpawnStructure();
	}
	
	// Called By tGameLoader to specify whether or not this structure 
	// will fade in
	public void fSetStructureFade(bool fadeStructure)
	{
		mFadeStructure = fadeStructure;
	}
	
	protected void OnDisable()
	{
		Destroy(mSpawnedStructure);
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Determines if we should spawn a structure or
	/// Lock, and calls the appropriate private member function
	/// </summary>
	protected void Start()
	{
		// Spawn the Structure if it is unlocked
		if(!mIsLocked)
		{
			fSpawnStructure();
		}
		// Otherwise, it is locked. Spawn the Locked Structure
		else
		{
			fSpawnLock();
		}
	}
	
	private void fSpawnStructure()
	{
		mStructurePath = mStructurePrefix + mStructureToSpawn;
		mSpawnedStructure = (GameObject)Instantiate(Resources.Load(mStructurePath), gameObject.transform.position, Quaternion.identity);
		mSpawnedStructure.transform.parent = gameObject.transform;
		
		mSpawnedStructure.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		mSpawnedStructure.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		mSpawnedStructure.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		
		if(mSpawnedStructure.GetComponent<tTimedShaderOpacityFade>())
		{
			if(!mFadeStructure)
			{
				mSpawnedStructure.GetComponent<tTimedShaderOpacityFade>().fSetFadetime(0.0f);
				mSpawnedStructure.GetComponent<tTimedShaderOpacityFade>().fSetOpenOpacity(1.0f);
			}
			else
			{
				mSpawnedStructure.GetComponent<tTimedShaderOpacityFade>().fBeginFading(false);
			}
		}
	}
	
	private void fSpawnLock()
	{
		mStructurePath = mStructurePrefix + mLockedStructureToSpawn;
		mLockedStructure = (GameObject)Instantiate(Resources.Load(mStructurePath), gameObject.transform.position, Quaternion.identity);
		mLockedStructure.transform.parent = gameObject.transform;
		
		mLockedStructure.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		mLockedStructure.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		mLockedStructure.transform.localRotation = Quaternion.Euler(0.0f, -75.0f, 0.0f);
	}
}
