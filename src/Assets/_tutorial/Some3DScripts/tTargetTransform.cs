/*
 * Drives a camera's transform toward the topmost of a stack of tCameraShot components: the last
 * shot added wins, and removing it falls back to the one beneath. Awake creates the stack with a
 * default shot on the same object. Start may push the game's start-of-scene shot and then snaps to
 * whatever is on top. Each LateUpdate, while following, two PID controllers steer x and y using
 * gains copied from the top shot whenever the stack changes, z is smoothed toward a zoom target,
 * and the look direction is smoothed separately. Several older members only log a deprecation
 * warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class tTargetTransform : MonoBehaviour
{
    private const float cLookDirSmoothTime = 0.15f; // seconds to smooth look direction change over

    [SerializeField]
    private bool mLockX;
    [SerializeField]
    private bool mLockY;
    [SerializeField]
    private bool mLockZ;

    // TargetSpeed Zoom Settings
    [SerializeField]
    private float mTargetSpeedZoomRangeMin = 5.0f;
    [SerializeField]
    private float mTargetSpeedZoomRangeMax = 8.0f;

    private List<tCameraShot> mShotStack;
    private bool mFollowing;
    private tPidController mHorizPid;
    private tPidController mVertPid;
    private tCameraZoom mCamZoomComp;
    private bool mVelocityZoomEnabled;
    /// <summary>
    /// Smoothed z position and its SmoothDamp velocity; they persist between frames so zoom eases
    /// instead of jumping.
    /// </summary>
    private float mZoomPosition;
    private float mZoomVelocity;
    /// <summary>
    /// Smoothed look direction, relative to the camera position, and its SmoothDamp velocity.
    /// </summary>
    private Vector3 mLookDirPosition;
    private Vector3 mLookDirVelocity;

    public Transform pTargetXform { get { Debug.LogWarning("tTargetTransform.pTargetXform is DEPRECATED!"); return null; } }
    public bool Following { get { Debug.LogWarning("tTargetTransform.Following is DEPRECATED!"); return mFollowing; } }

    public void fTargetXform(Transform xformToFollow)
    {
        Debug.LogWarning("tTargetTransform.fTargetXform() is DEPRECATED!");
    }

    public void fDetachXform()
    {
        Debug.LogWarning("tTargetTransform.fDetachXform() is DEPRECATED!");
    }

    public void fSetCurrent(Vector3 position, Vector3 rotation)
    {
        Debug.LogWarning("tTargetTransform.fSetCurrent() is DEPRECATED!");
    }

    public void fSetCurrentPositionSpring(Vector3 position)
    {
        Debug.LogWarning("tTargetTransform.fSetCurrentPositionSpring() is DEPRECATED!");
    }

    public void fResumeFollow()
    {
        mFollowing = true;
    }

    public void fSuspendFollow()
    {
        mFollowing = false;
    }

    public void fAddShot(tCameraShot newShot)
    {
        fAddShot(newShot, false);
    }

    public void fAddShot(tCameraShot newShot, bool snapToNewShot)
    {
        if (newShot == null)
        {
            Debug.LogError("tTargetTransform::fAddShot - trying to add null camera shot.");
            return;
        }

        // The same shot instance is never stacked twice; a repeated add only logs a warning and
        // leaves the stack and its order unchanged.
        tCameraShot duplicateCheck = mShotStack.Find(x => x == newShot);
        if (duplicateCheck)
        {
            Debug.LogWarning("tTargetTransform::fAddShot - duplicate camera shot detected from gameobject [" + newShot.name + "]");
            return;
        }

        mShotStack.Add(newShot);
        // Snapping places the camera at the shot's eye point at once and resets both smoothing
        // velocities, so damping starts from rest instead of carrying motion over from the
        // previous shot.
        if (snapToNewShot)
        {
            mZoomVelocity = 0.0f;
            mZoomPosition = newShot.EyePoint.z;
            mLookDirVelocity = Vector3.zero;
            mLookDirPosition = newShot.LookDir;

            transform.position = newShot.EyePoint;
            transform.LookAt(newShot.LookDir + newShot.EyePoint);
        }

        // Runs for every accepted shot, since the new shot is now on top and its PID gains must
        // take effect on the next step.
        fSyncPidValuesFromNewTop();
    }

    public void fRemoveShot(tCameraShot deletedShot)
    {
        if (deletedShot == null)
        {
            Debug.LogError("tTargetTransform::fRemoveShot: trying to remove null camera shot.");
            return;
        }
        mShotStack.Remove(deletedShot);
        fSyncPidValuesFromNewTop();
    }

    public void fSetAxesLocked()
    {
        fSetAxesLocked(true);
    }

    public void fSetAxesLocked(bool locked)
    {
        fSetAxesLocked(locked, locked, locked);
    }

    public void fSetAxesLocked(bool x, bool y, bool z)
    {
        mLockX = x;
        mLockY = y;
        mLockZ = z;
    }

	private void Awake()
    {
        mShotStack = new List<tCameraShot>();
        mCamZoomComp = GetComponent<tCameraZoom>() as tCameraZoom;
        mVelocityZoomEnabled = true;
        mZoomPosition = 0.0f;
        mZoomVelocity = 0.0f;
        mLookDirPosition = Vector3.forward;
        mLookDirVelocity = Vector3.zero;
        mFollowing = true;
        mHorizPid = new tPidController();
        mVertPid = new tPidController();

        // adding a camera shot to the "stack".  this should be the only stack on awake
        tCameraShot defaultShot = gameObject.AddComponent<tCameraShot>();
        // this should cause the EyePoint to follow the LookAt target
        defaultShot.fSetLookAtOffset(defaultShot.LookDir);
        fAddShot(defaultShot);
    }

    private void Start()
    {
        if (tGame.Instance.StartOfSceneShot != null)
        {
            fAddShot(tGame.Instance.StartOfSceneShot);
        }

        // Runs after Awake, so the default shot from Awake sits beneath any start-of-scene shot
        // added above.
        tCameraShot topShot = fGetTopShot();
        if (!topShot)
        {
            return;
        }
        mZoomPosition = topShot.EyePoint.z;
        transform.position = topShot.EyePoint;
        mLookDirPosition = topShot.LookDir;
        transform.LookAt(mLookDirPosition + transform.position);
    }

	private void LateUpdate()
    {
        if (!mFollowing)
        {
            return;
        }
        fSyncShot(Time.deltaTime);
    }

    private tCameraShot fGetTopShot()
    {
        if (mShotStack.Count == 0)
        {
            return null;
        }

        return mShotStack[mShotStack.Count - 1];
    }

    private void fSyncPidValuesFromNewTop()
    {
        tCameraShot newTop = fGetTopShot();
        mHorizPid.MasterGain = newTop.HorizPidGain;
        mHorizPid.P = newTop.HorizPidP;
        mHorizPid.I = newTop.HorizPidI;
        mHorizPid.D = newTop.HorizPidD;
        mVertPid.MasterGain = newTop.VertPidGain;
        mVertPid.P = newTop.VertPidP;
        mVertPid.I = newTop.VertPidI;
        mVertPid.D = newTop.VertPidD;
    }

    private void fSyncShot(float dt)
    {
        const float zoomTime = 0.5f;

        // Skips frames with no elapsed time, such as when Time.timeScale is zero, leaving the
        // camera where it is.
        if (Mathf.Approximately(0.0f, dt))
        {
            return;
        }

        Transform xform = transform;
        Vector3 oldCameraPos = xform.position;
        tCameraShot topShot = fGetTopShot();

        float targetSpeedZoomPos = 0.0f;
        if (mVelocityZoomEnabled)
        {
            float moveRange = mTargetSpeedZoomRangeMax - mTargetSpeedZoomRangeMin;
            if (moveRange == 0.0f)
            {
                Debug.LogError("tTargetTransform::FixedUpdate: the zoom's movement range is zero (" + mTargetSpeedZoomRangeMin + ", " + mTargetSpeedZoomRangeMax + ")");
                return;
            }
            // Maps absolute shot speed linearly onto the zoom range. With the defaults 5 and 8, a
            // speed of 6.5 gives 0.5, speeds at or below 5 give 0, and speeds of 8 or more give 1.
            float zoomPercent = (Mathf.Abs(topShot.Speed) - mTargetSpeedZoomRangeMin) / moveRange;
            zoomPercent = Mathf.Clamp01(zoomPercent);

            targetSpeedZoomPos = zoomPercent * mCamZoomComp.CurrZoomRange;
        }

        Vector3 newCameraPos = topShot.EyePoint;
        newCameraPos.x = mHorizPid.fStep(oldCameraPos.x, newCameraPos.x, dt);
        newCameraPos.y = mVertPid.fStep(oldCameraPos.y, newCameraPos.y, dt);
        // The z target adds the shot's eye z, the zoom component's current offset and the speed
        // zoom, eased over half a second.
        mZoomPosition = Mathf.SmoothDamp(mZoomPosition, topShot.EyePoint.z + mCamZoomComp.CurrZoomPos + targetSpeedZoomPos, ref mZoomVelocity, zoomTime);
        newCameraPos.z = mZoomPosition;

        // Locks are applied after the PIDs and zoom have stepped, so mZoomPosition keeps tracking
        // while z is locked and the camera moves to it once unlocked.
        if (mLockX)
            newCameraPos.x = oldCameraPos.x;
        if (mLockY)
            newCameraPos.y = oldCameraPos.y;
        if (mLockZ)
            newCameraPos.z = oldCameraPos.z;

        xform.position = newCameraPos;

        mLookDirPosition = Vector3.SmoothDamp(mLookDirPosition, topShot.LookDir, ref mLookDirVelocity, cLookDirSmoothTime);
        // LookDir is a direction, so adding the new position turns it into a world point for
        // LookAt.
        xform.LookAt(mLookDirPosition + newCameraPos);
	}
}
