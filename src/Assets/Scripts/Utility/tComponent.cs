/*
 * Base MonoBehaviour that adds shared helpers: a level-collider layer mask, logging prefixed with
 * the object name, and small math and transform utilities.
 */
using UnityEngine;

public abstract class tComponent : MonoBehaviour {

	public static int cLevelColliderMask = 0;
	
	#region Properties
	// TRANSFORM
	public Transform pTransform {
		get {
			return transform;
		}
	}
	#endregion

	// Methods
	protected virtual void Awake() {
		// Recomputed by every instance's Awake; it stays 0 until some instance has awoken.
		cLevelColliderMask = (1 << LayerMask.NameToLayer("LevelCollider"));
	}

	protected virtual void Start() {
	}

	public virtual void fActivate() {
	}

	public static float fInterpolationValuef(float traveled, float max) {
		float interpolationValue = 1.0f;
		// A near-zero max returns 1 rather than dividing; results are not clamped, so traveled 3
		// over max 2 gives 1.5.
		if(!Mathf.Approximately(max, 0)) {
			interpolationValue = traveled / max;
		}
		return interpolationValue;
	}

	#region Logging
	protected void fLog(string log) {
		Debug.Log("(" + gameObject.name + "): " + log + "\n");
	}

	protected void fLogWarning(string log) {
		Debug.LogWarning("(" + gameObject.name + "): " + log + "\n");
	}

	protected void fLogError(string log) {
		Debug.LogError("(" + gameObject.name + "): " + log + "\n");
	}
	#endregion

	#region Conversion
	protected Vector3 fVec2ToVec3(Vector2 vec2) {
		return fVec2ToVec3(vec2, 0f);
	}

	protected Vector3 fVec2ToVec3(Vector2 vec2, float z) {
		return new Vector3(vec2.x, vec2.y, z);
	}
	#endregion

	#region Utility Functions
	public static Vector3 fClampAngles(Vector3 v) {
		v.x = tComponent.fClampAngle(v.x);
		v.y = tComponent.fClampAngle(v.y);
		v.z = tComponent.fClampAngle(v.z);
		return v;
	}

	public static float fClampAngle(float angle) {
		// Folds only angles of 180 or more, and only once: 270 becomes -90, 540 becomes 180, and
		// negative inputs pass through.
		if(angle >= 180f) {
			return angle - 360f;
		}

		return angle;
	}
	
	public static void fCopyTransform(Transform source, Transform copy) {
		copy.position = source.position;
		copy.rotation = source.rotation;
		copy.localScale = source.localScale;
	}
	
	protected void fCopyTransformLocal(Transform source, Transform copy) {
		copy.localPosition = source.localPosition;
		copy.localRotation = source.localRotation;
		copy.localScale = source.localScale;
	}
	
	protected bool fFloatWithinRange(float source, float target) {
		// float.Epsilon is the smallest positive float, so this is effectively an exact, inclusive
		// comparison.
		return this.fFloatWithinRange(source, target, float.Epsilon);
	}
	
	protected bool fFloatWithinRange(float source, float target, float range) {
		if(source <= target + range && source >= target - range) {
			return true;
		}
		
		return false;
	}

	public static float fAngleBetweenVectors(Vector3 lhs, Vector3 rhs)
	{
		float dot = Vector3.Dot(lhs, rhs);
		// Expects unit vectors: dot 0 gives 90 degrees, and a dot beyond plus or minus 1 makes
		// Acos return NaN.
		return Mathf.Acos(dot) * Mathf.Rad2Deg;
	}
	#endregion
}
