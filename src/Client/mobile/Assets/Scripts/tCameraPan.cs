/*
 * Moves the object's position and facing smoothly by writing two springs' current values into its
 * transform on every physics step, one spring for position and one for forward direction.
 * fSetTransform snaps both springs and the transform to a given pose, while fSetTargetDirection
 * only retargets the rotation spring so the facing eases toward it.
 */
using UnityEngine;


public class tCameraPan : tComponent {

	public float mPositionSpringForce;
	public float mPositionDamperForce;
	
	public float mRotationSpringForce;
	public float mRotationDamperForce;
	
	public float mMaxDistance;
	public float mClampAngle;
	
	private tInternalSpring mPositionSpring;
	private tInternalSpring mRotationSpring;
	
	private tCameraController mCameraController;

	protected override void Awake () {
		base.Awake();
		
		// Both springs start with current and ideal equal to the present pose, using the inspector
		// forces available at Awake.
		mPositionSpring = new tInternalSpring(transform.position, transform.position,  mPositionSpringForce, mPositionDamperForce, false);
		mRotationSpring = new tInternalSpring(transform.forward, transform.forward,  mRotationSpringForce, mRotationDamperForce, false);
	}
	
	protected override void Start () {
		base.Start();
		
		// Searches the scene only when no controller is already set; if none is found, the field
		// stays null.
		if (mCameraController == null) {
			tCameraController cameraController = FindObjectOfType( typeof(tCameraController) ) as tCameraController;
			
			if (cameraController != null) {
				mCameraController = cameraController;
			} else {
				fLogError("tTouchFlingController::Start( ) - Could not find camera controller in scene!");
			}
		}
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
	}

  protected void FixedUpdate() {
    // Springs advance before the transform is written, so each step shows their newest values.
    mPositionSpring.fUpdate();
    mRotationSpring.fUpdate();

    transform.position = mPositionSpring.pCurrent;
    transform.forward = mRotationSpring.pCurrent;
  }

  public void fSetTransform(Transform xform) {
    // Setting current and ideal together jumps straight to the pose, leaving the spring at rest
    // with no easing.
    transform.position = mPositionSpring.pCurrent = mPositionSpring.pIdeal = xform.position;
    transform.forward = mRotationSpring.pCurrent =  mRotationSpring.pIdeal = xform.forward;
  }

  public void fSetTargetDirection( Vector3 forward ) {
    mRotationSpring.pIdeal = forward;
  }

  //=--------------------------------------------------------------------------------------
	//= Private
	//=--------------------------------------------------------------------------------------

  private void fOnMultiDragMove(DragGestureRecognizer source) {
	}
}
