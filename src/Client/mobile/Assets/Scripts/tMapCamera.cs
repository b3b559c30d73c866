using UnityEngine;

/// <summary>
/// tMapCamera keeps a bound defined in the inspector view of the map camera component
/// that is always in view from the camera
/// 
/// How to use:
/// 1. fill out the map bounds inside the inspector view of the camera
/// 2. create cameras at the specifications when the tower is maximized
/// </summary>

[RequireComponent(typeof(Camera))]
public class tMapCamera : MonoBehaviour {
	
	public class tFrustumRay {
		public enum tSideAlignment {
			cVertical,
			cHorizontal
		};
		
		private Ray mRay;
		private tSideAlignment mSide;
		
		public tFrustumRay(Vector3 rayOrigin, Vector3 rayDirection, tSideAlignment side) {
			mRay = new Ray(rayOrigin, rayDirection);
			mSide = side;
		}
		
		public Ray fGetRay() {
			return mRay;
		}
		
		public tSideAlignment fGetSideAlignment() {
			return mSide;
		}
		
		public void fSetRayOrigin(Vector3 origin) {
			mRay.origin = origin;
		}
		
		public bool fIntersectsBounds(Bounds bounds) {
			return bounds.IntersectRay(mRay);
		}
	};
	
	public const float cFOVBuffer = 10.0f;
	public const float cPositionSpringForce = 100.0f;
	public const float cDampingSpringForce = 20.0f;
	
	public const float cScreenToWorldDelta = 500.0f;
	
	[SerializeField]
	private Collider mMapBounds;
	
	private tFrustumRay[] mFrustumRays;
	private Transform mCamXform;
	private tInternalSpring mPositionSpring;
	
	private void Awake() {
		float vertFov = (camera.fieldOfView + cFOVBuffer) * Mathf.Deg2Rad;
		float horiFov = 2.0f * Mathf.Atan(Mathf.Tan(vertFov/2.0f) * camera.aspect);
		horiFov = Mathf.Rad2Deg * horiFov / 2.0f;
		
		float vertFovBuffer = (camera.fieldOfView + cFOVBuffer) / 2.0f;
		
		mCamXform = camera.transform;
		
		//fire rays along top, bottom, left and right sides
		mFrustumRays = new tFrustumRay[4] {
			new tFrustumRay(mCamXform.position, Quaternion.AngleAxis(vertFovBuffer, mCamXform.right)  * mCamXform.forward, tFrustumRay.tSideAlignment.cVertical),
			new tFrustumRay(mCamXform.position, Quaternion.AngleAxis(-vertFovBuffer, mCamXform.right) * mCamXform.forward, tFrustumRay.tSideAlignment.cVertical),
			new tFrustumRay(mCamXform.position, Quaternion.AngleAxis(horiFov, mCamXform.up) * mCamXform.forward, tFrustumRay.tSideAlignment.cHorizontal),
			new tFrustumRay(mCamXform.position, Quaternion.AngleAxis(-horiFov, mCamXform.up) * mCamXform.forward, tFrustumRay.tSideAlignment.cHorizontal)
		};
		
		mPositionSpring = new tInternalSpring(mCamXform.position, mCamXform.position, cPositionSpringForce, cDampingSpringForce);
	}
	
	private void OnDrawGizmos() {
		if (mFrustumRays != null) {
			
			for (int i = 0; i < mFrustumRays.Length; i++) {
				mFrustumRays[i].fSetRayOrigin(mCamXform.position);
				
				Gizmos.DrawRay(mFrustumRays[i].fGetRay());
			}
		}
	}
	
	private Vector3 fClampSide(tFrustumRay.tSideAlignment side, Vector3 currPosition, Vector3 prevPosition) {
		switch (side) {
			case tFrustumRay.tSideAlignment.cVertical :
				currPosition.z = prevPosition.z;
				break;
			case tFrustumRay.tSideAlignment.cHorizontal :
				currPosition.x = prevPosition.x;
				break;
		}
			
		return currPosition;
	}

	private void FixedUpdate() {
		//spring to the IDEAL from the CURRENT position, and update the spring values
		mPositionSpring.fUpdate(Time.fixedDeltaTime);
		mCamXform.position = mPositionSpring.pCurrent;

		//perform our raycasting and update idea accordingly, which will update the camera position appropriately
		for (int i = 0; i < mFrustumRays.Length; i++) {
			mFrustumRays[i].fSetRayOrigin(mPositionSpring.pIdeal);
				
			if (!mFrustumRays[i].fIntersectsBounds(mMapBounds.bounds)) {
				float rayDistance = 0.0f;
				Ray ray = mFrustumRays[i].fGetRay();
				
				Plane mapPlane = new Plane(mMapBounds.transform.up, mMapBounds.transform.position);
				if (mapPlane.Raycast(ray, out rayDistance)) {
					//get the hit position on our map plane from the camera
					Vector3 mapHit = ray.origin + ray.direction.normalized * rayDistance;
					
					//get the closest point on the map bounds
					Vector3 closestMapPoint = mMapBounds.ClosestPointOnBounds(mapHit);
					
					//move the ideal so that idea and closestMapPoint are exactually the same position
					//do this by manipulating the map hit (the move goes in the same direction and with the same amount)
					mPositionSpring.pIdeal = mPositionSpring.pIdeal + (closestMapPoint - mapHit);
				}
			}
		}
	}
}
