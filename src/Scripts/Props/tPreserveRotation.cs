/*
 * Keeps an object at the rotation it had at Start by setting it again on every physics step.
 */
using UnityEngine;

public class tPreserveRotation : MonoBehaviour {
	private Quaternion rot;

	public virtual void Start () {
		rot = transform.rotation;
	}
	
	public void FixedUpdate () {
		transform.rotation = rot;
	}
}
