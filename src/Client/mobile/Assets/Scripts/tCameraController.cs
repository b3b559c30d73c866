/*
 * Switches among named child cameras, activating only the one selected, and converts screen points
 * to world points or tests bounds against the active camera's frustum. Awake builds the name table
 * from direct children, deactivates every camera but the default, and registers the controller
 * with tGame. Update refreshes the frustum planes each frame for fIsVisible, and shot requests go
 * to the tTargetTransform on the current camera.
 */
using UnityEngine;

using System.Collections.Generic;

public class tCameraController : tComponent {
	
	public tCamera mDefaultCamera;
	
	protected tCamera mCurrentCamera;
	protected Dictionary<string, tCamera> mCameraTable;
	
	protected Plane[] mCurrentFrustum;

	public tCamera pCurrentCamera { get { return fGetCurrentCamera(); } }

	protected override void Awake() {
		base.Awake();

		//store default camera's name
		string defaultCamera;
		// With no default the text "none" is compared instead, so every child whose name differs
		// is deactivated and the first child camera is activated below.
		if (mDefaultCamera == null) {
			defaultCamera = "none";
		} else {
			defaultCamera = mDefaultCamera.mName;
		}

		//populate the table of available cameras.
		mCameraTable = new Dictionary<string, tCamera>();
		
		foreach(Transform child in transform) {
			tCamera cameraLogic = child.gameObject.GetComponent<tCamera>();
			
			if (cameraLogic != null) {
				//disable the camera if its not the default
				if (defaultCamera != cameraLogic.mName) {
					cameraLogic.gameObject.SetActive(false);
				}
				
				// Dictionary.Add throws on a duplicate key, so each child camera needs a distinct
				// mName.
				mCameraTable.Add(cameraLogic.mName, cameraLogic);
			}
		}
		
		if (mCameraTable.Count == 0) {
			Debug.LogError("tCameraController::Start( ) - No cameras (tCamera) have been added as children to tCameraController object");
		}
		
		//set the current camera to default (if one exists)
		if (mDefaultCamera != null) {
			fSetCamera(mDefaultCamera.mName);
		} else {
			fSetCamera(fGetFirstCameraInList().mName);
		}
		
		//at the last moment, set the camera frustrum to null
		mCurrentFrustum = null;
		
		//set game object to get to this animation logic
		tGame.Instance.CameraLogic = this;
	}
	
	void Update() {
		if (mCurrentCamera != null) {
			mCurrentFrustum = GeometryUtility.CalculateFrustumPlanes(mCurrentCamera.fGetBaseCamera());
		}
	}

	public tCamera fGetCurrentCamera() {
		return mCurrentCamera;
	}
	
	/// <summary>
	/// Uses the negated camera z as depth; a camera at z = -10 looking along +z gives depth 10,
	/// which puts the point on the z = 0 plane.
	/// </summary>
	public Vector3 fWorldPosition(Vector3 screenPosition) {
		return fWorldPosition(screenPosition, -(mCurrentCamera.pPosition.z));
	}
	
	public Vector3 fWorldPosition(Vector3 screenPosition, float distance) {
		Vector3 convertedPosition = screenPosition;
		convertedPosition.z = distance;
		convertedPosition = mCurrentCamera.fGetBaseCamera().ScreenToWorldPoint(convertedPosition);
		
		return convertedPosition;
	}

	/// <summary>
	/// The camera faces forward only during the conversion, and its previous forward is restored
	/// afterwards so the rendered view is unchanged.
	/// </summary>
	public Vector3 fWorldPosition(Vector3 screenPosition, float distance, Vector3 forward) {
		Vector3 convertedPosition = screenPosition;
		convertedPosition.z = distance;

		//store previous camera forward
		Vector3 prevForward = mCurrentCamera.transform.forward;

		//set camera forward temporarily
		mCurrentCamera.transform.forward = forward;

		//do the conversion
		convertedPosition = mCurrentCamera.fGetBaseCamera().ScreenToWorldPoint(convertedPosition);
		
		//reset forward
		mCurrentCamera.transform.forward = prevForward;

		return convertedPosition;
	}

	/// <summary>
	/// Returns false until Update has computed the frustum at least once.
	/// </summary>
	public bool fIsVisible(Bounds bounds) {
		if (mCurrentFrustum != null) {
			return GeometryUtility.TestPlanesAABB(mCurrentFrustum, bounds);
		}
		
		return false;
	}

	/// <summary>
	/// The current camera is deactivated before the lookup; for an unknown name an error is logged
	/// and the old, now inactive camera is still returned.
	/// </summary>
	public tCamera fSetCamera(string cameraName) {
		//deactivate the current camera
		if (mCurrentCamera != null) {			
			mCurrentCamera.gameObject.SetActive(false);
		}
		
		
		//get the named camera
		tCamera newCamera;
		
		//set current camera to named camera
		if (mCameraTable.TryGetValue(cameraName, out newCamera)) {
			mCurrentCamera = newCamera;

			newCamera.gameObject.SetActive(true);
		} else {
			fLogError("tCameraController::fSetCamera( ) - Camera (" + cameraName + ") not found. Was it registered to camera controller?");
		}

		return mCurrentCamera;
	}

	/// <summary>
	/// currTransform refers to the old camera's Transform; its position and local rotation are
	/// copied so the new camera starts where the old one was.
	/// </summary>
	public tCamera fSetCameraAtCurrent(string cameraName) {
		//store current camera's transform
		Transform currTransform = mCurrentCamera.transform;

		//swith rotations
		tCamera nextCamera = fSetCamera(cameraName);
		nextCamera.transform.position = currTransform.position;
		nextCamera.transform.localRotation = currTransform.localRotation;
		
		return nextCamera;
	}

	public void fAddShot(tCameraShot newShot) {
		fAddShot(newShot, false);
	}

  /// <summary>
  /// Without a tTargetTransform on the current camera the shot is dropped with a warning.
  /// </summary>
  public void fAddShot(tCameraShot newShot, bool snapToNewShot) {
    tTargetTransform tt = mCurrentCamera.GetComponent<tTargetTransform>();
    if (tt == null) {
      Debug.LogWarning("tCameraController.fAddShot - attempting to push camera but tTargetTransform is missing.");
      return;
    }

    tt.fAddShot(newShot, snapToNewShot);
  }

  public void fRemoveShot(tCameraShot deletedShot) {
    if (mCurrentCamera) {
      tTargetTransform tt = mCurrentCamera.GetComponent<tTargetTransform>();
      if (tt == null) {
        Debug.LogWarning("tCameraController.fRemoveShot - attempting to pop camera but tTargetTransform is missing.");
        return;
      }

      tt.fRemoveShot(deletedShot);
    }
  }

  //=--------------------------------------------------------------------------------------
	//= Private
	//=--------------------------------------------------------------------------------------
	private tCamera fGetFirstCameraInList() {
		// Searches direct children in hierarchy order, as Awake does, and returns null when none
		// has a tCamera.
		foreach (Transform child in transform) {
			tCamera cameraLogic = child.gameObject.GetComponent<tCamera>();
			
			if (cameraLogic != null) {				
				return cameraLogic;
			}
		}
		
		return null;
	}
}
