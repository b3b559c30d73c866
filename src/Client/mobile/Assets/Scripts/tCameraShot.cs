/*
 * Describes a camera framing around its object: a look-at point offset from the object and an eye
 * point offset from that, plus horizontal and vertical PID tuning values exposed as properties.
 * Velocity passed to fSetVelocity shifts both points and yields a zoom speed. Look offsets given
 * in local space are turned into world directions when set and once at Awake.
 */
using UnityEngine;

public class tCameraShot : MonoBehaviour {

	[SerializeField]
	private Vector3 mEyeOffset = Vector3.back * 10.0f + Vector3.up * 1.0f;
	[SerializeField]
	private Vector3 mLookAtOffset = Vector3.up * 0.5f;
	[SerializeField]
	private bool mLookIsInWorldSpace = false;

	/// <summary>
	/// With the defaults, an unrotated object at the origin with zero velocity gives a look-at
	/// point of (0, 0.5, 0) and an eye at (0, 1.5, -10).
	/// </summary>
	public Vector3 EyePoint {
		get { return transform.position + mLookAtOffset + mVelocityOffset + mEyeOffset; }
	}
	/// <summary>
	/// Points from the eye back to the look-at point, since EyePoint is that point plus mEyeOffset;
	/// the defaults give (0, -1, 10).
	/// </summary>
	public Vector3 LookDir {
		get { return -mEyeOffset; }
	}


	[SerializeField]
	private float mHorizGain = 1.0f;
	[SerializeField]
	private float mHorizP = 0.1f;
	[SerializeField]
	private bool mAddHorizSpeedForZoom = false;
	
	private Vector3 mVelocityOffset = Vector3.zero;
	private float mSpeed = 0.0f;

	[SerializeField]
	private float mHorizI = 0.0f;
	[SerializeField]
	private float mHorizD = 0.0f;


	[SerializeField]
	private float mVertGain = 1.0f;
	[SerializeField]
	private float mVertP = 0.1f;
	[SerializeField]
	private bool mAddVertSpeedForZoom = false;

	[SerializeField]
	private float mVertI = 0.0f;
	[SerializeField]
	private float mVertD = 0.0f;

	[SerializeField]
	private float mForwardVelocityCoeff = 0.0f;

	public float Speed { get { return mSpeed; } }
	public bool LookIsInWorldSpace { 
		get { return mLookIsInWorldSpace; }
		set { mLookIsInWorldSpace = value; }
	}

	public float HorizPidGain {
		get { return mHorizGain; }
		set { mHorizGain = value; }
	}

	public float HorizPidP {
		get { return mHorizP; }
		set { mHorizP = value; }
	}

	public float HorizPidI {
		get { return mHorizI; }
		set { mHorizI = value; }
	}

	public float HorizPidD {
		get { return mHorizD; }
		set { mHorizD = value; }
	}

	public float VertPidGain {
		get { return mVertGain; }
		set { mVertGain = value; }
	}

	public float VertPidP {
		get { return mVertP; }
		set { mVertP = value; }
	}

	public float VertPidI {
		get { return mVertI; }
		set { mVertI = value; }
	}

	public float VertPidD {
		get { return mVertD; }
		set { mVertD = value; }
	}

	public bool AddHorizSpeedForZoom {
		get { return mAddHorizSpeedForZoom; }
		set { mAddHorizSpeedForZoom = value; }
	}

	public bool AddVertSpeedForZoom {
		get { return mAddVertSpeedForZoom; }
		set { mAddVertSpeedForZoom = value; }
	}

	public float ForwardVelocityCoeff {
		get { return mForwardVelocityCoeff; }
		set { mForwardVelocityCoeff = value; }
	}

	public void fSetEyeOffset(Vector3 newEye) {
		mEyeOffset = newEye;
	}

	public void fSetLookAtOffset(Vector3 newLook) {
		mLookAtOffset = fRecalculateLookOffset(newLook);
	}

	/// <summary>
	/// Velocity (3, -2, 0) with both flags set gives speed 1; the offset is the velocity scaled by
	/// mForwardVelocityCoeff, so it is zero at the default of 0.
	/// </summary>
	public void fSetVelocity(Vector3 newVelocity) {
		mSpeed = 0.0f;
		if (mAddHorizSpeedForZoom) {
			mSpeed += newVelocity.x;
		}
		if (mAddVertSpeedForZoom) {
			mSpeed += newVelocity.y;
		}

		mVelocityOffset = newVelocity * mForwardVelocityCoeff;
	}

	/// <summary>
	/// Uses the object's rotation at call time, so later rotation does not turn a stored look
	/// offset.
	/// </summary>
	private Vector3 fRecalculateLookOffset(Vector3 look) {
		if (!mLookIsInWorldSpace) {
			look = transform.TransformDirection(look);
		}
		return look + mVelocityOffset;
	}

	// These objects are produced when viewing objects in editor as gizmo displays.
	private void OnDrawGizmos() {
		if (!enabled)
			return;
		// In play mode Awake has already converted mLookAtOffset, so it is used as is; in the
		// editor it is converted here on every draw.
		Vector3 position = Application.isPlaying ? mLookAtOffset : fRecalculateLookOffset(mLookAtOffset);
		position += mVelocityOffset + transform.position;
		Vector3 focusPoint = position;
		Vector3 eyePos = position + mEyeOffset;

		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(eyePos, .25f);

		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(eyePos, focusPoint);
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(focusPoint, .25f);
	}
	
	private void Awake() {
		// mVelocityOffset is still zero here, so only the space conversion applies before it is
		// cleared.
		mLookAtOffset = fRecalculateLookOffset(mLookAtOffset);
		mVelocityOffset = Vector3.zero;
	}
}
