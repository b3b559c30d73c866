/*
 * Gives level geometry feedback when a dynamic object hits it, through either a trigger or a
 * physical collision. The feedback is a sound whose volume grows with the object's speed, an
 * optional effect prefab, an optional scaling billboard run by a coroutine, and an animation.
 * Start finds the camera controller and billboard in the scene and caches the prince's ragdoll and
 * instance id, so the trigger path can recognize the player without component lookups. Other
 * trigger objects are cached by instance id in mDynamicObjectCache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tLevelCollider : MonoBehaviour {

	public AudioClip mCollisionSound;
	public GameObject collisionEffect;
	public Animation mAnimation;
	public bool doNotAllowPickup = false;

	float mMinVolumeForce;
	float mMaxVolumeForce;

	private Dictionary<int, tDynamicObject> mDynamicObjectCache = new Dictionary<int, tDynamicObject>();

	private tCameraController mCameraController;
	private tScalingBillboard mScalingBillboard;

	private tDynamicObject mPlayerDynamicObject;
	private int mPlayerInstanceId;
	
	public const float cMaxPickupSlope = 26.5f;
	public const float cVerticalSlope = 85f;

	// Use this for initialization
	protected virtual void Start () {
		mMinVolumeForce = 1f;
		mMaxVolumeForce = 8f;

		if (mCameraController == null) {
			tCameraController cameraCtrl =  FindObjectOfType(typeof(tCameraController)) as tCameraController;
			if(cameraCtrl != null)mCameraController = cameraCtrl;
		}

		if (mScalingBillboard == null) {
			tScalingBillboard scalingBillboard = FindObjectOfType(typeof(tScalingBillboard)) as tScalingBillboard;
			if(scalingBillboard != null)mScalingBillboard = scalingBillboard;
		}

		// cache these two members, since the prince will always exist (in gameplay). 
		tPrinceLogic princeInstance = tGame.Instance.Prince;
		if (princeInstance != null) {
			PlayerCollider princeCollider = princeInstance.gameObject.GetComponent<PlayerCollider>();

			// validate these:
			if(princeCollider != null && princeCollider.PlayerController != null) {
				mPlayerDynamicObject = princeCollider.PlayerController.mPlayerRagdoll;
				mPlayerInstanceId = princeInstance.gameObject.GetInstanceID();
			}
		}
	}

	public bool fAllowPickup()
	{
		return !doNotAllowPickup;
	}


	public float fGetSlope()
	{
		// The dot of the local and world up vectors is the cosine of the tilt, so a flat surface
		// gives 0 degrees and a wall gives 90.
		float slope = Mathf.Acos (Vector3.Dot (transform.up, Vector3.up)) * Mathf.Rad2Deg;
		
		return slope;
	}

	void fPlayAudioAtCollision(tDynamicObject dynamicObject) {
		if(mCollisionSound != null)
		{
			float velocity = dynamicObject.fGetVelocity().magnitude;
			// Speeds at or below 1 play no sound, and the early return also skips the effect
			// prefab below.
			if (velocity <= mMinVolumeForce) {
				return;
			}
			
			// Volume is speed divided by 8, so a speed of 4 gives 0.5.
			float volume = velocity/mMaxVolumeForce;
			
			AudioSource.PlayClipAtPoint(mCollisionSound, dynamicObject.fGetPosition (), volume);
		}
		
		if (collisionEffect != null) {
			Instantiate(collisionEffect, dynamicObject.fGetPosition(), Quaternion.identity);
		}
	}

	protected void OnTriggerEnter(Collider info) {
		int gameObjInstanceId = info.gameObject.GetInstanceID();
		tDynamicObject dynamicObject;

		// The prince is matched by its cached id and represented by its ragdoll rather than by a
		// component on the hit object.
		if(gameObjInstanceId == mPlayerInstanceId) {
			dynamicObject = mPlayerDynamicObject;
		}

		else if(!mDynamicObjectCache.TryGetValue(info.gameObject.GetInstanceID(), out dynamicObject)) {
			dynamicObject = (info.gameObject.GetComponent<tDynamicObject>());
			if(dynamicObject != null) {
				// not in cache. insert this:
				mDynamicObjectCache.Add(info.gameObject.GetInstanceID(), dynamicObject);
			}
		}

		if(dynamicObject != null) {
			fPlayAudioAtCollision(dynamicObject);
			
			if (mScalingBillboard != null)
			{
				StartCoroutine (fPlayImpactEffect(dynamicObject));
			}
			
			if (mAnimation != null) {
				// A running animation is not restarted.
				if (!mAnimation.isPlaying) {
					mAnimation.Play ();
				}
			}
		}
	}

	protected void OnCollisionEnter(Collision info) {
		
		tDynamicObject dynamicObject;

		// Unlike the trigger path, collisions use no cache and look up components every time.
		PlayerCollider playerCollider = info.gameObject.GetComponent<PlayerCollider>();
		if (playerCollider != null) {
			dynamicObject = playerCollider.PlayerController.mPlayerRagdoll;

		} else {
			dynamicObject = info.gameObject.GetComponent<tDynamicObject>();
		}

		if(dynamicObject != null) {
			fPlayAudioAtCollision(dynamicObject);

			if (mScalingBillboard != null)
			{
				StartCoroutine (fPlayImpactEffect(dynamicObject));
			}

			if (mAnimation != null) {
				if (!mAnimation.isPlaying) {
					mAnimation.Play ();
				}
			}
		}
	}



	IEnumerator fPlayImpactEffect(tDynamicObject dynamicObject)
	{
		// The billboard appears only at half the loud speed, which is a speed of 4 or more.
		if (dynamicObject.fGetVelocity().magnitude >= mMaxVolumeForce*0.5f)
		{
			tScalingBillboard instance = Instantiate(mScalingBillboard) as tScalingBillboard;
			
			Vector3 direction = (dynamicObject.fGetPosition() - mCameraController.pCurrentCamera.pPosition);

			// Places the billboard on the camera-to-object line at 95% of the distance, so an
			// object 10 units away gets it at 9.5, just in front of the object.
			instance.transform.position = mCameraController.pCurrentCamera.pPosition + direction.normalized*(direction.magnitude*0.95f);

			instance.fScaleBillboard();

			// Waits one frame per loop until the billboard finishes scaling.
			while (instance.fIsScaling())
			{
				yield return 0;
			}

			instance.renderer.enabled = false;
			Destroy(instance.gameObject);

			instance = null;
		}
	}

}
