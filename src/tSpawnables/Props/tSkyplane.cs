using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("SceneScripts/Props/tSkyplane")]
public class tSkyplane : tComponent
{
	public enum cloudMode
	{
		left = 0x0,
		right = 0x1,
		none = 0x2
	}

	public enum windmillMode
	{
		clockwise = 0x0,
		counterclockwise = 0x1,
		none = 0x2
	}

	public Transform[] mTransformClouds; //Attach cloud GameObjects here.
	public Transform[] mTransformWindmills; //Attach windmill GameObjects here.
	public tSkyplane.cloudMode mCloudMode;   //Determines direction in which the clouds move.
	public tSkyplane.windmillMode mWindmillMode; //Determines direction in which the windmills move.
	public float mCloudMoveRate = 10.0f; //Controls the speed that clouds will move at.
	public float mCloudMinX = -350.0f; //Lower boundary of the Skyplane stage.
	public float mCloudMaxX = 350.0f;  //Upper boundary of the Skyplane stage.
	public float mWindmillTurnRate = 50.0f; //Controls the speed that windmills will rotate at.
	private tPlayerController mPlayerController;

	protected override void
	Start ()
	{
		base.Start ();
		if (mTransformClouds.Length > 0 && mCloudMode != tSkyplane.cloudMode.none) {
			StartCoroutine (fCloudRoutine ());
		}
		if (mTransformWindmills.Length > 0 && mWindmillMode != tSkyplane.windmillMode.none) {
			StartCoroutine (fWindmillRoutine ());
		}
	}

	public IEnumerator
	fCloudRoutine ()
	{
		float moveTowardsDest, resetDest;
		if (mCloudMode == tSkyplane.cloudMode.left){
			moveTowardsDest = mCloudMaxX;
			resetDest = mCloudMinX;
		}
		else {
			moveTowardsDest = mCloudMinX;
			resetDest = mCloudMaxX;
		}
		
		//Continue executing Coroutine while this script is enabled.
		while (enabled) {
			//Move each cloud to the destination by incrementing position every frame.
			foreach (Transform t in mTransformClouds)
			{
				float newX = Mathf.Clamp (Mathf.MoveTowards (t.position.x, moveTowardsDest, Time.deltaTime * mCloudMoveRate), mCloudMinX, mCloudMaxX);
				t.position = new Vector3 (newX, t.position.y, t.position.z);
				//If a cloud reaches an endpoint, reset it back to the opposite end of the skyplane.
				if (Mathf.Approximately (newX, moveTowardsDest)){
					t.position = new Vector3 (resetDest, t.position.y, t.position.z);
				}
			}
			yield return null;
		}
	}

	public IEnumerator
	fWindmillRoutine ()
	{
		if (mTransformWindmills == null)
		{
			Debug.LogError ("tSkyplane: trying to move null windmills.");
			yield break;
		}
		
		Vector3 mRotateRate = Vector3.one;
		
		//Rotate the pinwheel off its center... this way, all pinwheels get slightly different values.
		float offset = 360.0f / (float)mTransformWindmills.Length;
		float i = 0.0f;
		foreach (Transform t in mTransformWindmills) {
			if (t == null){
				Debug.LogError ("tSkyplane: some t is null.");
				continue;
			}
			
			t.Rotate (i * Vector3.forward, Space.Self);
			i += offset;
		}
		
		if (mWindmillMode == tSkyplane.windmillMode.clockwise) {
			mRotateRate = -mWindmillTurnRate * Vector3.forward;
		} else {
			mRotateRate = mWindmillTurnRate * Vector3.forward;
		}
		
		//Continue executing Coroutine while this script is enabled.
		while (enabled){
			//Rotate the propeller every frame.
			Vector3 mRotateVector = mRotateRate * Time.deltaTime;
			foreach (Transform t in mTransformWindmills)
			{
				t.Rotate (mRotateVector, Space.Self);
			}
			yield return null;
		}
	}


}
