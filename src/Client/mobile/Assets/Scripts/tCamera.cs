/*
 * Names a Camera for lookup by the camera controller and caches it in Start, so fGetBaseCamera
 * returns null until Start runs.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class tCamera : tComponent {

	public string mName;
	
	protected Camera mCamera;
	
	public Vector3 pPosition { get { return transform.position; } }

	protected override void Start() {
		base.Start();
		
		mCamera = gameObject.GetComponent<Camera>();
		
		if (mCamera == null) {
			Debug.LogError("tCamera::Start( ) - tCamera (" + gameObject.name + ") does not have a UnityEngine.Camera component attached!");
		}
	}

	public Camera fGetBaseCamera() {
		return mCamera;
	}
}
