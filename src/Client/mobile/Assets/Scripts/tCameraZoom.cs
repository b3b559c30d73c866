using UnityEngine;

public class tCameraZoom : MonoBehaviour {
	public float mLayerRange;	//range from 0.0f to this value, where 0.0f is new current layer and value is new min layer
	public float mMinPinch;

	private float mMinRange;	//range from 0.0f to this value, this is new min layer
	private float mCurrentRange;
	
	private void Awake() {
		mCurrentRange = 0.0f;
		mMinRange = mCurrentRange - mLayerRange;
	}

	private void OnEnable() {
		nMessenger.tMessenger<PinchGestureRecognizer>.fAddListener("pinch_move", fOnPinchMoveEvent);
	}

	private void OnDisable() {
		nMessenger.tMessenger<PinchGestureRecognizer>.fRemoveListener("pinch_move", fOnPinchMoveEvent);
	}

	private void fOnPinchMoveEvent(PinchGestureRecognizer source) {
	}

	private System.Collections.IEnumerator fWaitForZoom() {
		yield return new WaitForSeconds(0.5f);
	}

	//=--------------------------------------------------------------------------------------
	//= Accessors
	//=--------------------------------------------------------------------------------------

	public float CurrZoomRange {
		get { return mMinRange - mCurrentRange; }
	}

	public float CurrZoomPos {
		get { return mCurrentRange; }
	}
}
