/*
 * Spins the object around Z at mRotateSpeed degrees per second.
 */
using UnityEngine;

public class tRotateZ : MonoBehaviour 
{
	public float mRotateSpeed;
	
	private void Update() 
	{
		Vector3 rotation = this.transform.rotation.eulerAngles;
		rotation.z += this.mRotateSpeed * Time.deltaTime;

		this.transform.rotation = Quaternion.Euler(rotation);	
	}
}
