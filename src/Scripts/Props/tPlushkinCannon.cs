/*
 * Drives a cannon prop with coroutines: once it is switched on, gears, a bellows piston, two gauge
 * pins and random particle bursts animate every frame, sharing a speed multiplier that eases
 * toward 1. The looping routines run while mEnabled (set by fEnable) and mIsActive (set by
 * OnEnable and OnDisable) are both true, so clearing either one ends them at their next check.
 * Chamber tilts and the launch are one-shot coroutines, and the launch ends by raising OnLaunched.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("SceneScripts/Props/tPlushkinCannon")]
public class tPlushkinCannon : tComponent {
    public event EventHandler<EventArgs> OnLaunched;

    public GameObject plushkinCannon;

    public GameObject animChamber;
    public GameObject animGear1;
    public GameObject animGear2;
    public GameObject animPistonBillow;
    public GameObject animPistonHead;
    public GameObject animRecoilSleeve;
    public GameObject animGaugePin1;
    public GameObject animGaugePin2;

    public GameObject particlesRandom;
    public ParticleSystem particleLaunch;

    public AudioClip clipMoveStart;
    public AudioClip clipMoveEnd;
    public AudioSource audioBellow;
    public AudioSource audioChamber;
    public AudioSource audioCork;
    public AudioSource audioGears;

    public bool mEnabled = false;
    public bool mIsActive = false;
    /// <summary>
    /// Scales gear, piston and gauge speed. Only fEaseInSpeedMultiplier changes it, so loops
    /// started by OnEnable before any fEnable call run at 0.1.
    /// </summary>
    private float mSpeedMultiplier = 0.1f;

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Deactivating the GameObject stops its coroutines, so this restarts the loops when the prop
    /// is already on. The ease-in is not rerun, and the multiplier keeps its last value.
    /// </summary>
    public void OnEnable() {
        mIsActive = true;

        if (mEnabled) {
            StartCoroutine(fGearRoutine());
            StartCoroutine(fPistonRoutine());
            StartCoroutine(fGaugeRoutine());
            StartCoroutine(fParticlesRandomRoutine());
            audioGears.Play();
        }
    }

    public void OnDisable() {
        mIsActive = false;
    }

    public void fEnable(bool shouldEnable) {
        // Acting only on the off-to-on change avoids stacking duplicate coroutines. Switching off
        // just clears the flag, and each loop exits by itself.
        if (shouldEnable && !mEnabled) {
            mEnabled = true;
            StartCoroutine(fEaseInSpeedMultiplier());
            StartCoroutine(fGearRoutine());
            StartCoroutine(fPistonRoutine());
            StartCoroutine(fGaugeRoutine());
            StartCoroutine(fParticlesRandomRoutine());
        } else if (!shouldEnable) {
            mEnabled = false;
        }
    }

    /// <summary>
    /// Plays each child particle system and then waits 1 or 2 whole seconds, since integer
    /// Random.Range excludes its upper bound. mEnabled is rechecked only after a full pass, and
    /// with no children the loop idles one frame per pass.
    /// </summary>
    public IEnumerator fParticlesRandomRoutine() {
        while (mEnabled) {
            foreach (ParticleSystem p in particlesRandom.GetComponentsInChildren<ParticleSystem>()) {
                p.Play();
                yield return new WaitForSeconds(UnityEngine.Random.Range(1, 3));
            }
            yield return null;
        }
    }

    public void fMoveToForeground(float duration) {
        StartCoroutine(fChamberLerpRoutine(0, 40, duration));
    }

    public void fMoveToBackground(float duration) {
        StartCoroutine(fChamberLerpRoutine(40, 0, duration));
    }

    public void fLaunch() {
        StartCoroutine(fLaunchRoutine());
    }

    /// <summary>
    /// lerp grows by deltaTime / duration, so a duration of 2 at 60 fps takes about 120 frames.
    /// SmoothStep eases the X angle, and the loop exits before lerp 1 is written, so the angle
    /// stops just short of endRot. The 0.85 pitch also applies to the end clip.
    /// </summary>
    private IEnumerator fChamberLerpRoutine(float startRot, float endRot, float duration) {
        float lerp = 0;
        float rot = 0;

        audioChamber.pitch = 0.85f;
        audioChamber.clip = clipMoveStart;
        audioChamber.Play();

        while (lerp < 1) {
            rot = Mathf.SmoothStep(startRot, endRot, lerp);
            animChamber.transform.eulerAngles = new Vector3(rot, animChamber.transform.eulerAngles.y, animChamber.transform.eulerAngles.z);
            lerp += Time.deltaTime / duration;
            yield return null;
        }

        audioChamber.Stop();

        audioChamber.clip = clipMoveEnd;
        audioChamber.Play();
    }

    /// <summary>
    /// The sleeve sinks 0.8 world units over 2 seconds, the cork sound starts, and the sleeve
    /// returns linearly over 35% of that clip's length, e.g. 0.7 seconds for a 2-second clip.
    /// initialPos is read once, so the sleeve returns to where this call found it.
    /// </summary>
    private IEnumerator fLaunchRoutine() {
        float lerp = 0;
        float initialPos = animRecoilSleeve.transform.position.y;
        float pos = 0;
        float launchTime = 1.0f;

        while(lerp < 1) {
            pos = Mathf.SmoothStep(0, -0.8f, lerp);
            animRecoilSleeve.transform.position = new Vector3(animRecoilSleeve.transform.position.x, initialPos + pos, animRecoilSleeve.transform.position.z);
            lerp += Time.deltaTime / 2.0f;
            yield return null;
        }

        lerp = 0;
        audioCork.Play();
        launchTime = audioCork.clip.length * 0.35f;

        while (lerp < 1) {
            pos = Mathf.Lerp(-0.8f, 0, lerp);
            animRecoilSleeve.transform.position = new Vector3(animRecoilSleeve.transform.position.x, initialPos + pos, animRecoilSleeve.transform.position.z);
            lerp += Time.deltaTime / launchTime;
            yield return null;
        }

        particleLaunch.Play();

        if (OnLaunched != null) {
            OnLaunched(this, new EventArgs());
        }
    }

    /// <summary>
    /// lerp gains deltaTime * 0.1 each frame, so the ease takes about 10 seconds. Its first frame
    /// drops the multiplier from 0.1 to near 0.
    /// </summary>
    private IEnumerator fEaseInSpeedMultiplier() {
        float lerp = 0;

        while (lerp < 1) {
            mSpeedMultiplier = Mathf.SmoothStep(0, 1, lerp);
            lerp += Time.deltaTime * 0.1f; //time to complete emergence.
            yield return null;
        }
    }

    /// <summary>
    /// lerp ping-pongs at 1.5 * mSpeedMultiplier per second, about 0.67 seconds per sweep at full
    /// speed. Clamp01 lands it exactly on 0 or 1 so the equality tests can flip direction. Pin 2
    /// mirrors pin 1, so their Z angles sum to 90.
    /// </summary>
    private IEnumerator fGaugeRoutine() {
        float lerp = 0;
        float rot1 = 0;
        float rot2 = 0;
        bool lerpingForward = true;

        while (mEnabled && mIsActive) {
            if (lerpingForward) {
                lerp += Time.deltaTime * 1.5f * mSpeedMultiplier;
            } else {
                lerp -= Time.deltaTime * 1.5f * mSpeedMultiplier;
            }
            lerp = Mathf.Clamp01(lerp);
            rot1 = Mathf.SmoothStep(0, 90, lerp);
            rot2 = -rot1 + 90;

            animGaugePin1.transform.eulerAngles = new Vector3(animGaugePin1.transform.eulerAngles.x, animGaugePin1.transform.eulerAngles.y, rot1);
            animGaugePin2.transform.eulerAngles = new Vector3(animGaugePin2.transform.eulerAngles.x, animGaugePin2.transform.eulerAngles.y, rot2);

            if (lerp == 0) {
                lerpingForward = true;
            } else if (lerp == 1) {
                lerpingForward = false;
            } 
            yield return null;
        }
    }

    /// <summary>
    /// The open X is sampled when the routine starts, and the closed X sits 75% of the way toward
    /// the bellows, e.g. a head at 2 and bellows at 0 give 0.5. A stroke takes one second at full
    /// speed, and audioBellow plays each time lerp reaches 0.
    /// </summary>
    private IEnumerator fPistonRoutine() {
        float lerp = 1;
        bool lerpingClosed = true;
        float headOpenX = animPistonHead.transform.position.x;
        float headClosedX = headOpenX - (headOpenX - animPistonBillow.transform.position.x) * 0.75f;

        while (mEnabled && mIsActive) {
            if (lerpingClosed) {
                lerp -= Time.deltaTime * mSpeedMultiplier;
            } else {
                lerp += Time.deltaTime * mSpeedMultiplier;
            }
            lerp = Mathf.Clamp01(lerp);

            float pistonScale = Mathf.SmoothStep(0.25f, 1, lerp);
            float pistonHeadPosition = Mathf.SmoothStep(headClosedX, headOpenX, lerp);

            animPistonBillow.transform.localScale = new Vector3(pistonScale, animPistonBillow.transform.localScale.y, animPistonBillow.transform.localScale.z);
            animPistonHead.transform.position = new Vector3(pistonHeadPosition, animPistonHead.transform.position.y, animPistonHead.transform.position.z);
            
            if (lerp == 0) {
                lerpingClosed = false;
                audioBellow.Play();
            } else if (lerp == 1) {
                lerpingClosed = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Turns both gears 180 degrees per second about world Z, scaled by the multiplier until it
    /// reaches 1. audioGears stops only if the loop ends on a flag, not when deactivation kills the
    /// coroutine.
    /// </summary>
    private IEnumerator fGearRoutine() {
        Vector3 turnRate = 180.0f * Vector3.forward;
        audioGears.Play();

        while (mEnabled && mIsActive) {

            if (mSpeedMultiplier < 1) {
                animGear1.transform.Rotate((turnRate * Time.deltaTime) * mSpeedMultiplier, Space.World);
                animGear2.transform.Rotate((turnRate * Time.deltaTime) * mSpeedMultiplier, Space.World);
            } else {
                animGear1.transform.Rotate(turnRate * Time.deltaTime, Space.World);
                animGear2.transform.Rotate(turnRate * Time.deltaTime, Space.World);
            }
            
            yield return null;
        }

        audioGears.Stop();
    }
}
