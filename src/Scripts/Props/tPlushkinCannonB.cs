/*
 * Drives a simpler cannon prop with coroutines: one gauge pin swings and random particles burst
 * while the prop is on, the chamber tilts on request, and fLaunch runs the recoil and raises
 * OnLaunched. The loops need mEnabled and mIsActive both true. Deactivation kills coroutines, so
 * the chamber routine records its target, letting OnDisable snap the chamber there instead of
 * leaving it mid-turn.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("SceneScripts/Props/tPlushkinCannonB")]
public class tPlushkinCannonB : tComponent {
    public event EventHandler<EventArgs> OnLaunched;

    public GameObject plushkinCannon;

    public GameObject animChamber;
    public GameObject animRecoilSleeve;
    public GameObject animGaugePin;

    public GameObject particlesRandom;
    public ParticleSystem particleLaunch;

    public AudioClip clipMoveStart;
    public AudioClip clipMoveEnd;
    public AudioSource audioBellow;
    public AudioSource audioChamber;
    public AudioSource audioCork;
    public AudioSource audioMachinery;

    public bool mEnabled = false;
    public bool mIsActive = false;

    private bool mChamberMoving = false;
    private float mChamberDest;

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Restarts the loops after reactivation. audioMachinery is started only here, not by fEnable.
    /// </summary>
    public void OnEnable() {
        mIsActive = true;

        if (mEnabled) {
            StartCoroutine(fGaugeRoutine());
            StartCoroutine(fParticlesRandomRoutine());
            audioMachinery.Play();
        }
    }

    /// <summary>
    /// If a tilt is in progress, the chamber jumps straight to that tilt's target angle, since a
    /// killed coroutine would otherwise leave it partway.
    /// </summary>
    public void OnDisable() {
        mIsActive = false;
        if (mChamberMoving) {
            animChamber.transform.eulerAngles = new Vector3(mChamberDest, animChamber.transform.eulerAngles.y, animChamber.transform.eulerAngles.z);
        }
    }

    public void fEnable(bool shouldEnable) {
        if (shouldEnable && !mEnabled) {
            mEnabled = true;
            // A coroutine cannot be started on an inactive GameObject, so while inactive only the
            // flag is set, and OnEnable starts the loops later.
            if (gameObject.activeSelf) {
                StartCoroutine(fGaugeRoutine());
                StartCoroutine(fParticlesRandomRoutine());
            }
        } else if (!shouldEnable) {
            mEnabled = false;
        }
    }

    /// <summary>
    /// Waits 1 or 2 whole seconds after each child system plays. mEnabled is rechecked only after a
    /// full pass over the children.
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
    /// Uses the same eased X tilt, with lerp advancing by deltaTime / duration, but it also stops
    /// if the GameObject goes inactive. mChamberDest and mChamberMoving are set before the first
    /// yield, and mChamberMoving is cleared only after the end clip starts.
    /// </summary>
    private IEnumerator fChamberLerpRoutine(float startRot, float endRot, float duration) {
        mChamberDest = endRot;
        mChamberMoving = true;
        float lerp = 0;
        float rot = 0;

        audioChamber.pitch = 0.85f;
        audioChamber.clip = clipMoveStart;
        audioChamber.Play();

        Transform transformChamber = animChamber.transform;

        while (lerp < 1 && gameObject.activeSelf) {
            rot = Mathf.SmoothStep(startRot, endRot, lerp);
            transformChamber.eulerAngles = new Vector3(rot, transformChamber.eulerAngles.y, transformChamber.eulerAngles.z);
            lerp += Time.deltaTime / duration;
            yield return null;
        }

        audioChamber.Stop();
        audioChamber.clip = clipMoveEnd;
        audioChamber.Play();
        mChamberMoving = false;
    }

    /// <summary>
    /// Sinks the sleeve 0.8 world units over 2 seconds, plays the cork sound, and returns the
    /// sleeve linearly over 35% of the cork clip's length. It then fires the particles and
    /// OnLaunched.
    /// </summary>
    private IEnumerator fLaunchRoutine() {
        float lerp = 0;
        float pos = 0;
        float launchTime = 1.0f;

        Transform transformRecoilSleeve = animRecoilSleeve.transform;

        float initialPos = transformRecoilSleeve.position.y;

        while (lerp < 1) {
            pos = Mathf.SmoothStep(0, -0.8f, lerp);
            transformRecoilSleeve.position = new Vector3(transformRecoilSleeve.position.x, initialPos + pos, transformRecoilSleeve.position.z);
            lerp += Time.deltaTime / 2.0f;
            yield return null;
        }

        lerp = 0;
        audioCork.Play();
        launchTime = audioCork.clip.length * 0.35f;

        while (lerp < 1) {
            pos = Mathf.Lerp(-0.8f, 0, lerp);
            transformRecoilSleeve.position = new Vector3(transformRecoilSleeve.position.x, initialPos + pos, transformRecoilSleeve.position.z);
            lerp += Time.deltaTime / launchTime;
            yield return null;
        }

        particleLaunch.Play();

        if (OnLaunched != null) {
            OnLaunched(this, new EventArgs());
        }
    }

    /// <summary>
    /// With no speed multiplier here, the pin ping-pongs from 0 to 90 degrees at a fixed 1.5 per
    /// second, about 0.67 seconds per sweep. Clamp01 makes the 0 and 1 turnaround tests exact.
    /// </summary>
    private IEnumerator fGaugeRoutine() {
        float lerp = 0;
        float rot = 0;
        bool lerpingForward = true;

        Transform transformGaugePin = animGaugePin.transform;

        while (mEnabled && mIsActive) {
            if (lerpingForward) {
                lerp += Time.deltaTime * 1.5f;
            } else {
                lerp -= Time.deltaTime * 1.5f;
            }
            lerp = Mathf.Clamp01(lerp);

            rot = Mathf.SmoothStep(0, 90, lerp);

            transformGaugePin.eulerAngles = new Vector3(transformGaugePin.eulerAngles.x, transformGaugePin.eulerAngles.y, rot);

            if (lerp == 0) {
                lerpingForward = true;
            } else if (lerp == 1) {
                lerpingForward = false;
            }
            yield return null;
        }
    }
}
