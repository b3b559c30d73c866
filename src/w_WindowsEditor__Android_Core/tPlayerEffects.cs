/*
 * Drives a character's sound and particle effects from a cached AudioSource, a particle system and
 * a tRagdoll on the same object. While awake, each physics step switches a looping flight clip on
 * or off by ragdoll speed. The fEffects coroutine waits, re-enables the particles that Start
 * muted, then plays random snore clips back to back for as long as mIsAwake is false.
 */
using System.Collections;
using UnityEngine;

public class tPlayerEffects : tComponent
{
    public AudioClip mAudioSnore1;
    public AudioClip mAudioSnore2;
    public AudioClip mAudioSnore3;
    public AudioClip mAudioFly;

    public ParticleSystem mEffectZ;
    AudioSource mAudioSource;
    float mOriginalEmissionRate;
    tRagdoll mPrinceRagdoll;

    public float mTimeBeforeEffects = 3;
    public float mMinimumSpeedForFlight = 2.0f;

    bool mIsAwake = true;

    protected override void Start()
    {
        base.Start();

        mAudioSource = GetComponent<AudioSource>();
        mOriginalEmissionRate = mEffectZ.emissionRate;
        // Zeroing emission hides the particles until fEffects restores the rate saved above.
        mEffectZ.emissionRate = 0;

        mPrinceRagdoll = GetComponent<tRagdoll>();
    }

    void FixedUpdate()
    {
        if (mIsAwake)
        {
            // The isPlaying check keeps the looping fly clip from restarting every physics step;
            // at or above the speed with it already playing, neither branch runs.
            if (mPrinceRagdoll.pVelocity.magnitude >= mMinimumSpeedForFlight && !(mAudioSource.clip == mAudioFly && mAudioSource.isPlaying))
            {
                mAudioSource.clip = mAudioFly;
                mAudioSource.loop = true;
                mAudioSource.Play();
            }
            else if (mPrinceRagdoll.pVelocity.magnitude < mMinimumSpeedForFlight)
            {
                mAudioSource.loop = false;
                mAudioSource.Stop();
            }
        }

    }

    IEnumerator fEffects()
    {
        yield return new WaitForSeconds(mTimeBeforeEffects);

        mEffectZ.emissionRate = mOriginalEmissionRate;

        // This loop runs only while not awake, which is when FixedUpdate leaves the audio source
        // alone.
        while (!mIsAwake)
        {
            mAudioSource.Stop();
            // Integer Random.Range excludes its upper bound, so this yields 1, 2 or 3, one for
            // each case.
            int mClipToPlayIndex = Random.Range(1, 4);

            switch (mClipToPlayIndex)
            {
                case 1:
                    mAudioSource.clip = mAudioSnore1;
                    break;

                case 2:
                    mAudioSource.clip = mAudioSnore2;
                    break;
                case 3:
                    mAudioSource.clip = mAudioSnore3;
                    break;
            }

            mAudioSource.Play();
            // Waiting the clip's length lets each snore finish before the next is picked.
            yield return new WaitForSeconds(mAudioSource.clip.length);
        }
    }
}
