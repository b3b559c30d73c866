/*
 * Turns the object every frame so its local up axis points toward the camera that
 * tCameraController reports as current. Start finds the controller in the scene once and aligns at
 * once. If none is found, fAlign returns without doing anything.
 */
using UnityEngine;

public class tBillboard : tComponent {

    private tCameraController mCameraController = null;
    
    protected override void Start() {

        base.Start();

        if (mCameraController == null) {
            tCameraController cameraController = FindObjectOfType(typeof(tCameraController)) as tCameraController;

            if (cameraController != null) {
                mCameraController = cameraController;
                fAlign();
            }
        }
    }

    protected virtual void Update() {
        fAlign();
    }

    private void fAlign() {

        if (mCameraController == null) {
            return;
        }

        Camera currentCamera = mCameraController.pCurrentCamera.fGetBaseCamera();

        if (currentCamera != null) {
            Vector3 directionToTarget = transform.position - currentCamera.transform.position; 

            // Negating the offset from camera to object makes up point back toward the camera.
            transform.up = -directionToTarget;
        }
    }
}
