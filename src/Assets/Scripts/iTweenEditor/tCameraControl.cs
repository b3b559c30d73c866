using UnityEngine;
using System.Collections;

public class tCameraControl : MonoBehaviour
{
	public float pinchAmmount = 0.0f;
	
	private const float cBaseSpeed = 0.35f;
	
	private const float pinchRatio = 0.005f;
	private const float minPinchDistance = 0.0f;
	
	public float mPanXMin = -2.0f;
	public float mPanXMax = 2.0f;
	public float mPanYMin = -2.0f;
	public float mPanYMax = 2.0f;

	public void fIncreasePanBounds(float xMaxIncrease)
	{
		mPanXMax += xMaxIncrease;
	}
	
	[SerializeField] private float mZoomMin = 0.5f;
	[SerializeField] private float mZoomMax = 0.85f;
	
	[SerializeField]
	private LayerMask mDragLayers = 0;
	
	public GameObject myCamera;
	
	public bool hudEngaged = false;
	
	Vector3 translate = new Vector3(0, 0, 0);
	Vector3 hit_position = Vector3.zero;
	Vector3 current_position = Vector3.zero;
	Vector3 newPosition = Vector3.zero;
	Vector3 camera_position = Vector3.zero;
	Vector3 new_camera_position = Vector3.zero;
	
	float mZoom = 0.0f;
	float speed = 0.5f;
	float mStartTime = 0.0f;
	
	private bool singleTouchEngaged;
	private bool dualInputReceived;
	
	bool mIsMoving = false;
	bool mAllowDrag;
	
	void Start () 
	{
		mZoom = mZoomMin;
		myCamera.camera.orthographicSize = mZoom;
	}
	
	/// <summary>
	/// Registers this object to receive UI events that did not hit any widget.
	/// </summary>
	void OnEnable() { UICamera.genericEventHandler = gameObject; }
	void OnDisable() { UICamera.genericEventHandler = null; }
	
	void LateUpdate()
	{
		CameraUpdate();
		// Pan speed follows zoom, so a zoom of 0.5 gives speed 1.0. It is set after CameraUpdate,
		// so a drag uses the previous frame's zoom.
		speed = mZoom * 2.0f;

		myCamera.camera.orthographicSize = mZoom;
	}
	
	void OnPress (bool isDown)
	{
		mAllowDrag = false;

		if (!isDown)
		{
			return;
		}
		
		Collider hit = UICamera.lastHit.collider;

		if (hit == null)
		{
			return;
		}

		// Shift the hit object's layer into a bit so it can be tested against the mask; layer 8
		// gives 256, and dragging is allowed only if that bit is set in mDragLayers.
		int layerBit = (1 << hit.gameObject.layer);
		mAllowDrag = ((layerBit & mDragLayers.value) != 0);
	}
	
	///<summary>
	/// Handles pinch, drag and scroll wheel input for the camera
	///</summary>
	void CameraUpdate()
	{
		// Do not process input if inert UI event has been received
		if ((!mAllowDrag || mIsMoving))
		{
			// Clearing these makes the next allowed drag take a fresh anchor instead of jumping
			// from an old one.
			singleTouchEngaged		= false;
			dualInputReceived		= false;
			return;
		}

		/////////////////////////////////////////////////////////
		// Always process two-fingered input as pinches
		/////////////////////////////////////////////////////////
		if (Input.touchCount == 2)
		{
			singleTouchEngaged = false;
			dualInputReceived = true;
			
			// Store both touches.
			Touch touchZero = Input.touches[0];
			Touch touchOne = Input.touches[1];
			
			// Only react when at least one of the touches has moved
			if ((touchZero.phase == TouchPhase.Moved) || (touchOne.phase == TouchPhase.Moved))
			{
				// Calculate the distance between touches
				float newDist = Vector2.Distance(touchZero.position, touchOne.position);
				// The previous distance is rebuilt by subtracting each touch's deltaPosition, so
				// no state from the last frame is needed.
				float prevDist = Vector2.Distance(touchZero.position - touchZero.deltaPosition, touchOne.position - touchOne.deltaPosition);
				
				// See if change in distance is sufficient to be considered a pinch rather than accidental:
				float valueDiff = newDist - prevDist;
				
				if (Mathf.Abs(valueDiff) > minPinchDistance)
				{
					pinchAmmount = valueDiff * pinchRatio;
				}
			}
			
			// A 20 pixel spread gives pinchAmmount 0.1, which lowers mZoom by 0.005, always kept
			// within mZoomMin to mZoomMax.
			if (pinchAmmount != 0.0f) mZoom = Mathf.Clamp((mZoom - pinchAmmount * 0.05f), mZoomMin, mZoomMax);
			pinchAmmount = 0.0f;
		}
		else
		{
			dualInputReceived = false;
		}

		//only move when first finger is touching screen or mouse button down
		if (!dualInputReceived)
		{
			if (!singleTouchEngaged)
			{			
				if (Input.GetMouseButtonDown(0) || Input.touchCount == 1)
				{
					singleTouchEngaged = true;

					hit_position = Input.mousePosition;
					// The drag anchor: every later move is measured from this press point and
					// camera position, not accumulated per frame.
					camera_position = myCamera.transform.parent.transform.position;
				}
			}
			else
			{
				current_position = Input.mousePosition;
				LeftMouseDrag();
			}
		
			// Zoom in or out when using the scroll wheel
			float scrollWheel = Input.GetAxis("Mouse ScrollWheel");
			if (scrollWheel != 0) mZoom = Mathf.Clamp((mZoom - scrollWheel*0.5f), mZoomMin, mZoomMax);
		}

		//when mouse no longer held down or only one finger touching
		if (Input.GetMouseButtonUp(0))
		{
			singleTouchEngaged = false;
		}
	}

	/////////////////////////////////////////////////////////
	// Directing camera to move to a place and look at objects
	/////////////////////////////////////////////////////////
	
	//checks if camera is currently moving
	public bool fCheckIfCameraIsMoving()
	{
		return mIsMoving;
	}
	
	// Focus on gameobject
	public void fCameraFocusOnGameObject(GameObject objectToFocusOn)
	{
        fCameraLookAt(fTargetPosition(objectToFocusOn));
	}
	

	// Focus instantly on gameobject
	public void fCameraInstantlyFocusOnGameObject(GameObject objectToFocusOn)
	{
        transform.position = fTargetPosition(objectToFocusOn);
	}
	
	//////////////////////////////////////////////////////////////////
	// Calculates the position based on an objects passed into the function
	//////////////////////////////////////////////////////////////////
	Vector3 fTargetPosition(GameObject targetObject)
	{
		//Calculates an approximate location for the camera
		Vector3 cameraTargetPos = new Vector3(targetObject.transform.position.x, 
			2.5f, 
			targetObject.transform.position.z - 1.88f);
	
		//Clamps the camera position to keep it within the pan limits
		cameraTargetPos.x = Mathf.Clamp(cameraTargetPos.x, mPanXMin, mPanXMax);
		cameraTargetPos.z = Mathf.Clamp(cameraTargetPos.z, mPanYMin, mPanYMax);
		
		return cameraTargetPos;
	}

	////////////////////////////////////
	// Zoom level helper functions
	////////////////////////////////////
	void fCameraZoomIn()
	{
	}

	///////////////////////////////////////
	// Camera movement coroutine
	///////////////////////////////////////
	private void fCameraLookAt(Vector3 targetPosition)
	{
		mStartTime = Time.time;
		// Cancels any move in progress so two lerps never pull the camera at once.
		StopAllCoroutines();
		StartCoroutine(fStartCameraMoving(targetPosition));
	}

	//////////////////////////////////////
	// Camera Control Section
	//////////////////////////////////////
	void LeftMouseDrag()
	{
		if (current_position != newPosition)
		{		
			newPosition = current_position;

			Vector3 vectorPosition = new Vector3(
					myCamera.camera.ScreenToViewportPoint(current_position).x -
					myCamera.camera.ScreenToViewportPoint(hit_position).x,				
					0.0f,
					myCamera.camera.ScreenToViewportPoint(current_position).y -
					myCamera.camera.ScreenToViewportPoint(hit_position).y);
			// Inverted so the scene follows the pointer: dragging right moves the camera left.
			vectorPosition *= -1;

			Vector3 totalMove = new Vector3(
					camera_position.x + (vectorPosition.x * speed),
					0.0f,
					camera_position.z + (vectorPosition.z * speed));
			
			// Height is fixed at 2.5, the same as fTargetPosition uses; the pan Y limits bound
			// world z.
			new_camera_position = new Vector3(Mathf.Clamp(totalMove.x, mPanXMin, mPanXMax),2.5f, Mathf.Clamp(totalMove.z, mPanYMin, mPanYMax));
			
			myCamera.transform.parent.transform.position = new_camera_position;
		}
	}


	// Smoothly lerp camera using a coroutine
	IEnumerator fStartCameraMoving(Vector3 targetPosition)
	{
		mIsMoving = true;
		while (transform.position != targetPosition)
		{
				// The lerp factor grows with elapsed time and reaches 1 after 20 seconds, when
				// Lerp returns the target and the loop ends.
				transform.position = Vector3.Lerp (transform.position, targetPosition, 0.05f * (Time.time - mStartTime));
				yield return null;
		}
		mIsMoving = false;
	}
}
