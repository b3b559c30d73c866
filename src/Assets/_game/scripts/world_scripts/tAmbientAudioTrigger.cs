/*
 * Plays looping ambient audio and randomly timed extra clips in a box trigger, either from Start
 * when global play is set or while a player whose root rigidbody is not kinematic is inside.
 * Starting runs the ambient routine and a fade-in that raises the source to mVolume while lowering
 * an optional music source. Exit or fEnable(false) runs a fade-out that reverses both and then
 * stops the source. The fades share mCurrentVolume, so a fade that interrupts another begins from
 * the level already reached, and mIsPlaying keeps repeated enters or exits from restarting them.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(BoxCollider))]
public class tAmbientAudioTrigger : tComponent
{	
	// audio
	public bool mEnabled = true;
	public AudioClip mAmbientAudio = null;
	public AudioClip[] mAdditionalAmbientAudio;
	public float mMinDelayBetweenAdditionalAudio = 3;
	public float mMaxDelayBetweenAdditionalAudio = 5;
	public float mFadeInTime = 3;
	public float mFadeOutTime = 3;
	public float mVolume = 1;
	public bool mPlayGlobally = false;
	
	// music
	public AudioSource mMusicToAffect = null;
	public float mMusicVolumeWhenPlaying = 0.1f;
	
	//private dependency variables
	private bool mIsPlaying = false;
	private float mCurrentVolume = 0;
	private float mMusicOriginalVolume = 0;
	
	protected override void Awake() {
        // A trigger lets the player pass through while still raising OnTriggerEnter and
        // OnTriggerExit.
        base.collider.isTrigger = true;
        
        // Layer 2 is Unity's built-in Ignore Raycast layer.
        base.gameObject.layer = 2;
	}
	
	protected override void Start() {
	
		base.Start();
		
		if(mMusicToAffect != null) {
			// Fade-outs restore the music to this value, captured once here; fSetMusicToAffect
			// does not update it.
			mMusicOriginalVolume = mMusicToAffect.volume;
		}
		
		// play ambient audio if playing globally
		// otherwise play when colliding with player
        if (mEnabled && mPlayGlobally) {
			
			mIsPlaying = true;
			
			StartCoroutine(fAmbientAudioRoutine());
			StartCoroutine(fLerpAudioUpRoutine());			
		}
	}

    public void fEnable(bool shouldEnable) {
        if (shouldEnable) {
            mEnabled = true;
            
            if (mPlayGlobally) {
                mIsPlaying = true;

                // Clears any running fade-out or earlier ambient loop so it cannot fight the new
                // routines over the volume.
                StopAllCoroutines();
                StartCoroutine(fAmbientAudioRoutine());
                StartCoroutine(fLerpAudioUpRoutine());
            }
        } else {
            mEnabled = false;

            StartCoroutine(fLerpAudioDownRoutine());
        }
    }

	public void fSetMusicToAffect(AudioSource music) {
		mMusicToAffect = music;
	}
	
	protected void OnTriggerEnter(Collider other) {
		
        PlayerCollider playerCollider = other.gameObject.GetComponent<PlayerCollider>();
		
        if(mEnabled && playerCollider != null && mIsPlaying == false && mPlayGlobally == false) {

            tDynamicObject dynamicObject = playerCollider.PlayerController.GetComponentInChildren<tDynamicObject>();

            // Entry counts only when the player's root rigidbody is not kinematic; the same test
            // gates exit.
            if (dynamicObject.fGetRootRigidbody().isKinematic == false) {
			
                mIsPlaying = true;
			
                StopAllCoroutines();
                StartCoroutine(fAmbientAudioRoutine());
                StartCoroutine(fLerpAudioUpRoutine());
            }
		}
	}
	
	protected void OnTriggerExit(Collider other) {

        PlayerCollider playerCollider = other.gameObject.GetComponent<PlayerCollider>();
		
        if(playerCollider != null && mIsPlaying == true && mPlayGlobally == false) {

            tDynamicObject dynamicObject = playerCollider.PlayerController.GetComponentInChildren<tDynamicObject>();

            if (dynamicObject.fGetRootRigidbody().isKinematic == false) {
			
                mIsPlaying = false;
			
                StopAllCoroutines();
                StartCoroutine(fLerpAudioDownRoutine());
            }
		}
	}
	
	protected IEnumerator fAmbientAudioRoutine() {
		
		float rand = 0;
		int randClip = 0;

		if(mAmbientAudio != null) {
			audio.volume = mCurrentVolume;
			audio.clip = mAmbientAudio;
			audio.loop = true;
			
			if(audio.isPlaying == false) {
				audio.Play();
			}
		}
		
		// Extra clips run only when some exist and the delay range is valid; the loop ends after
		// the first wait that finishes with mEnabled false.
		if(mAdditionalAmbientAudio.Length > 0 && mMaxDelayBetweenAdditionalAudio >= mMinDelayBetweenAdditionalAudio) {
			while(mEnabled) {
				
				if(mMaxDelayBetweenAdditionalAudio >= mMinDelayBetweenAdditionalAudio) {
					rand = Random.Range(mMinDelayBetweenAdditionalAudio,mMaxDelayBetweenAdditionalAudio);
				}
				
				yield return new WaitForSeconds(rand);
				
				// The int overload of Random.Range excludes the upper bound, so the index always
				// falls within the array.
				randClip = Random.Range(0, mAdditionalAmbientAudio.Length);
				// Each extra clip plays at the trigger's position at the current faded volume, not
				// at full mVolume.
				AudioSource.PlayClipAtPoint(mAdditionalAmbientAudio[randClip], collider.transform.position, mCurrentVolume);
			}
		}
	}
	
	protected IEnumerator fLerpAudioUpRoutine() {
			
		float lerp = 0;
		float initialVolume = 0;
		
		// Resumes from the current level, so a fade-out cut off at 0.4 fades back up from 0.4
		// instead of from silence.
		if(mCurrentVolume > 0) {
			initialVolume = mCurrentVolume;
		}
		
		while(lerp < 1) {
			
			mCurrentVolume = Mathf.Lerp(initialVolume, mVolume, lerp);

			//set the volume of the ambient audio
			audio.volume = mCurrentVolume;
			
			//fade the music level down over time
			//to the music volume when playing level
			if(mMusicToAffect != null) {
				mMusicToAffect.volume = Mathf.Lerp(mMusicOriginalVolume, mMusicVolumeWhenPlaying, lerp);
			}
			
			// lerp grows by elapsed time over the fade length; with mFadeInTime 3 at 60 fps that
			// takes about 180 frames.
			lerp += Time.deltaTime / mFadeInTime;
			yield return null;
		}
	}
	
	protected IEnumerator fLerpAudioDownRoutine() {
		
		float lerp = 0;
		float initialVolume = mVolume;
		
		// Starts from the current volume when it is below mVolume, so a half-finished fade-in
		// fades down from where it stopped.
		if(mCurrentVolume < mVolume) {
			initialVolume = mCurrentVolume;
		}
		
		while(lerp < 1) {
			
			mCurrentVolume = Mathf.Lerp(initialVolume, 0, lerp);

			//set the volume of the ambient audio
			audio.volume = mCurrentVolume;
			
			//fade the music level back to its
			//orginal value over time
			if(mMusicToAffect != null) {
				mMusicToAffect.volume = Mathf.Lerp(mMusicVolumeWhenPlaying, mMusicOriginalVolume, lerp);
			}
			
			lerp += Time.deltaTime / mFadeOutTime;
			yield return null;
		}

		// The source is stopped only once the fade has run its full length.
		audio.Stop();
		StopCoroutine("fAmbientAudioRoutine");
	}
}
