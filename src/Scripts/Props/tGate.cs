/*
 * Moves a gate up and down between its closed height and a raised height, with sounds, and shows a
 * lock icon while it is locked and something is inside its trigger. Start records the closed
 * height, and every target height is worked out from it. fOpen and fClose stop any move still
 * running, then start fGateRoutine, which eases the height from wherever the gate is now to the
 * new target.
 */
using System.Collections;
using UnityEngine;

public class tGate : tComponent {
    public bool mStartOpen;
    public float mDistanceToOpen = 1.875f;
    public float mTimeToOpen = 1.0f;
    public float mVolume = 1.0f;

    public AudioClip mClipGateOpen;
    public AudioClip mClipGateClose;

    public TweenAlpha LockIcon;

    /// <summary>
    /// Closed height, taken from the position at Start; the open height is this plus
    /// mDistanceToOpen.
    /// </summary>
    private float mInitialY;
    private bool mIsMoving;
    /// <summary>
    /// Target height of the latest move, set by fGateRoutine and read by OnDisable.
    /// </summary>
    private float mEndPos = 0;

    private bool mIsLocked = true;

    protected override void Start() {
        base.Start();

        mInitialY = transform.position.y;
        if (mStartOpen) {
            transform.position = new Vector3(transform.position.x, mInitialY + mDistanceToOpen, transform.position.z);
            mIsLocked = false;
        }
    }

    /// <summary>
    /// If the gate is disabled mid-move, it jumps straight to its target height so it is not left
    /// part way.
    /// </summary>
    protected void OnDisable() {
        if (mIsMoving) {
            if (transform.position.y != mEndPos) {
                mIsMoving = false;
                transform.position = new Vector3(transform.position.x, mEndPos, transform.position.z);
            }
        }
    }

    public void fOpen() {
        // Stops any move still running so that two routines never drive the position at once; the
        // new move starts from the current height.
        StopAllCoroutines();
        StartCoroutine(fGateRoutine(true));
        mIsLocked = false;
        // Plays the icon tween backwards, as on trigger exit, so the icon does not stay shown when
        // the gate opens while something is in the trigger.
        LockIcon.Play(false);
    }

    public void fClose() {
        StopAllCoroutines();
        StartCoroutine(fGateRoutine(false));
        mIsLocked = true;
    }

    public void OnTriggerEnter(Collider other) {
        // The icon only reacts while the gate is locked, so an open gate never shows it.
        if (mIsLocked) {
            LockIcon.Play(true);
        }
    }

    public void OnTriggerExit(Collider other) {
        if (mIsLocked) {
            LockIcon.Play(false);
        }
    }

    protected IEnumerator fGateRoutine(bool shouldOpen) {
        float lerp = 0;
        float newY = 0;
        float startPos = transform.position.y;

        if (shouldOpen) {
            mEndPos = mInitialY + mDistanceToOpen;

            if (mClipGateOpen != null && mVolume > 0) {
                AudioSource.PlayClipAtPoint(mClipGateOpen, transform.position, mVolume);
            }
        } else {
            mEndPos = mInitialY;

            if (mClipGateClose != null && mVolume > 0) {
                AudioSource.PlayClipAtPoint(mClipGateClose, transform.position, mVolume);
            }
        }

        // A zero or negative time would stall the loop or divide by zero, so it is set to one
        // second and stays that way.
        if (mTimeToOpen <= 0) {
            mTimeToOpen = 1;
        }

        mIsMoving = true;

        // Eases from startPos to mEndPos with SmoothStep; e.g. with mTimeToOpen 2 at 50 fps, lerp
        // grows by 0.01 a frame, so the move takes about 100 frames.
        while (lerp < 1) {
            newY = Mathf.SmoothStep(startPos, mEndPos, lerp);
            transform.position = new Vector3(transform.position.x, newY, transform.position.z);
            lerp += Time.deltaTime / mTimeToOpen;
            yield return null;
        }

        mIsMoving = false;
    }
}
