/*
 * Tracks whether its trigger collider's bounds are visible to the scene's camera controller, and
 * converts its world position to a screen position with y measured from the top. fEnable and
 * fDisable only set mEnabled.
 */
using UnityEngine;

public class tHintArrow : tComponent 
{
	public float mRotation = 0.0f;
	public bool mEnabled = true;
	public bool mIsVisible = false;
	
	
	public bool ArrowMove = true;
	
	public bool useGlove = false;
	
	private tCameraController mCameraController = null;

  #region MonoBehavior Functions
  protected override void Start() {
    base.Start();

    // As a trigger, the collider supplies bounds for visibility checks without physically blocking
    // anything.
    this.collider.isTrigger = true;

    if (null == this.mCameraController) {
      tCameraController cameraController = FindObjectOfType(typeof(tCameraController)) as tCameraController;

      if (cameraController != null) {
        this.mCameraController = cameraController;
      } else {
        this.fLogError("tVisibleAreaTrigger::Start( ) - Camera controller could not be found in scene!");
      }
    }
  }

  private void Update() {
  	if(!gameObject.activeSelf)
  		return;
  	
  	// mIsVisible is updated only when visibility differs from its stored value.
  	if(!mIsVisible) {
  		if(mCameraController.fIsVisible(this.collider.bounds)) {
  			mIsVisible = true;
  			
  		}
  	} else {
		
  		if(!mCameraController.fIsVisible(this.collider.bounds)) {
  			mIsVisible = false;
  			
  		}
  	}
  }
  #endregion
  
  public Vector3 fGetScreenPosition()
  {
  	Vector3 position = mCameraController.pCurrentCamera.camera.WorldToScreenPoint(transform.position);
  	// WorldToScreenPoint measures y from the bottom, so y is flipped to count from the top. For
  	// example, with a screen height of 720, y 100 becomes 620.
  	position.y = Screen.height - position.y;
  	position.z = 0.0f;
  	return position;
  }
  
  public void fEnable()
  {
  	mEnabled = true;
  }

  public void fDisable()
  {
  	mEnabled = false;
  }
}
